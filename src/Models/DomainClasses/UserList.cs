/*
 * Holds a user's name, sex and job title as three strings.
 */
using System.Web;

namespace DorvoTor.Models.DomainClasses
{
    public class UserList
    {
        public string UserName { get; set; }
        public string Sex { get; set; }
        public string JobTitle { get; set; }
    }
}
