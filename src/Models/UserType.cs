namespace BelmeNo.Models
{
    public enum UserType
    {
        /// <summary>
        /// An admin's User.Roles holds this value, 1, as a key.
        /// </summary>
        P2_Admin = 1
    }
}
