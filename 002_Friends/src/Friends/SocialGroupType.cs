namespace Friends
{
    /// <summary>
    /// The kind of friends list. FriendsManager indexes its cache by the int value, so values run
    /// from 0 without gaps; ZenteVan's own SocialGroupType uses the same values.
    /// </summary>
    public enum SocialGroupType
    {
        Friends = 0,
        Favorites = 1,
    }
}
