// Stand-in for the Firebase Admin SDK (FirebaseAdmin, FirebaseAdmin.Messaging), which cannot be had here.
// FirebaseMessaging.SendAsync does not reach Firebase Cloud Messaging: it appends the message as one JSON line
// to Log/firebase-messages.log beside the application and answers with a new message id.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2;
using Newtonsoft.Json;

namespace FirebaseAdmin
{
    public sealed class AppOptions
    {
        public GoogleCredential Credential { get; set; }
    }

    public sealed class FirebaseApp
    {
        private static readonly object Lock = new object();

        internal FirebaseApp(AppOptions options) { Options = options; }

        internal AppOptions Options { get; }

        internal string ProjectId => (Options.Credential?.UnderlyingCredential as ServiceAccountCredential)?.ProjectId;

        public static FirebaseApp DefaultInstance { get; private set; }

        public static FirebaseApp Create(AppOptions options)
        {
            if (options?.Credential == null) throw new ArgumentException("Credential must be set.");
            lock (Lock)
            {
                if (DefaultInstance != null) throw new ArgumentException("The default FirebaseApp already exists.");
                return DefaultInstance = new FirebaseApp(options);
            }
        }
    }
}

namespace FirebaseAdmin.Messaging
{
    public sealed class Notification
    {
        public string Title { get; set; }
        public string Body { get; set; }
    }

    public sealed class Message
    {
        public string Token { get; set; }
        public Notification Notification { get; set; }
    }

    public sealed class FirebaseMessaging
    {
        private static readonly object Lock = new object();
        private readonly FirebaseApp _app;

        private FirebaseMessaging(FirebaseApp app) { _app = app; }

        /// <summary>
        /// Each read builds a new FirebaseMessaging here, whereas the SDK keeps one instance per
        /// app.
        /// </summary>
        public static FirebaseMessaging DefaultInstance =>
            FirebaseApp.DefaultInstance == null ? null : new FirebaseMessaging(FirebaseApp.DefaultInstance);

        public Task<string> SendAsync(Message message)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            if (string.IsNullOrEmpty(message.Token)) throw new ArgumentException("Message must contain a token.");
            string folder = AppDomain.CurrentDomain.BaseDirectory + "Log";
            string path = Path.Combine(folder, "firebase-messages.log");
            lock (Lock)
            {
                Directory.CreateDirectory(folder);
                // The id is the log's existing line count plus one, so a log with 4 lines gives
                // messages/5; Firebase Cloud Messaging assigns its own id when it accepts a
                // message.
                int n = File.Exists(path) ? File.ReadLines(path).Count() + 1 : 1;
                string id = "projects/" + (_app.ProjectId ?? "unknown") + "/messages/" + n;
                string line = JsonConvert.SerializeObject(new
                {
                    id,
                    token = message.Token,
                    title = message.Notification?.Title,
                    body = message.Notification?.Body
                });
                File.AppendAllText(path, line + Environment.NewLine);
                return Task.FromResult(id);
            }
        }
    }
}
