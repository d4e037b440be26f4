/*
 * Gives the tests blocking helpers: Post, Get, Send and Download go through one shared HttpClient
 * to the service, while Query and Scalar open a new ODBC connection for each call and read the
 * whole result into a DataTable.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Data.Odbc;
using System.Net.Http;
using System.Text;

namespace DorvoTor.Tests
{
    // Talks to the running service (serve.sh) and to its stand-in database, as the mobile app and SAP would see them.
    public static class Api
    {
        public const string Url = "http://127.0.0.1:8080/api/";
        const string Odbc = "Driver={PostgreSQL Unicode};Server=127.0.0.1;Port=30015;Database=DORVOTOR;Uid=SYSTEM;Pwd=manager;UseServerSidePrepare=0;SSLmode=disable";
        /// <summary>
        /// Shared by every test; a call that runs over two minutes fails instead of hanging the
        /// run.
        /// </summary>
        static readonly HttpClient http = new HttpClient { Timeout = System.TimeSpan.FromMinutes(2) };

        public static JObject Post(string controller, object body)
        {
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            // The body is parsed whatever the status code, so an error answered in JSON still
            // reaches the test; a body that is not JSON throws.
            return JObject.Parse(http.PostAsync(Url + controller, content).Result.Content.ReadAsStringAsync().Result);
        }

        public static JObject Get(string controller)
        {
            return JObject.Parse(http.GetStringAsync(Url + controller).Result);
        }

        public static HttpResponseMessage Send(HttpRequestMessage request)
        {
            return http.SendAsync(request).Result;
        }

        public static byte[] Download(string url)
        {
            return http.GetByteArrayAsync(url).Result;
        }

        public static DataTable Query(string sql)
        {
            var table = new DataTable();
            using (var connection = new OdbcConnection(Odbc))
            using (var adapter = new OdbcDataAdapter(sql, connection))
            {
                adapter.Fill(table);
            }
            return table;
        }

        public static object Scalar(string sql)
        {
            var table = Query(sql);
            // null when the query gives no rows; a first column that is NULL gives DBNull.Value
            // instead.
            return table.Rows.Count == 0 ? null : table.Rows[0][0];
        }
    }
}
