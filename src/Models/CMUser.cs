using System.Collections.Generic;

namespace BelmeNo.Models
{
    /// <summary>
    /// The saved searches of the signed-in user, cached by ProviderLocator.
    /// </summary>
    public static class CMUser
    {
        public static List<SearchParameters> SavedSearches { get; set; }
    }
}
