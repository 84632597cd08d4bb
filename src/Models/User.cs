using System.Collections.Generic;

namespace BelmeNo.Models
{
    public class User
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string SessionId { get; set; }
        /// <summary>
        /// Role id to role name; an admin holds UserType.P2_Admin.
        /// </summary>
        public Dictionary<int, string> Roles { get; set; }
    }
}
