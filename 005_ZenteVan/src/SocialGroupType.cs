namespace ZenteVan
{
    /// <summary>
    /// The social group whose presence is asked for; same values as Friends.SocialGroupType.
    /// </summary>
    public enum SocialGroupType
    {
        Friends = 0,
        Favorites = 1,
    }
}
