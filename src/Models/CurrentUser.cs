namespace BelmeNo.Models
{
    /// <summary>
    /// The signed-in user, set by Login.
    /// </summary>
    public static class CurrentUser
    {
        public static string UserName { get; set; }
        public static User UserDetails { get; set; }
    }
}
