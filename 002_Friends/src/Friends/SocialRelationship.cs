namespace Friends
{
    /// <summary>
    /// Filter for the social-relationship queries; crosses to native code as an int.
    /// </summary>
    public enum SocialRelationship
    {
        All = 0,
        Favorite = 1,
    }
}
