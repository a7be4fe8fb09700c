namespace Friends
{ 
    /// <summary>
    /// A wrapper class to access and extend profile information for a given user.
    /// </summary>
    public class FriendProfile
    {
        /// <summary>
        /// The user who owns this profile.
        /// </summary>
        public int OwnerUserId;
        
        /// <summary>
        /// The application-specific label for this player.
        /// </summary>
        public string ApplicationDisplayName;
        
        /// <summary>
        /// A URI to a picture for this user. Each time you request a picture like this, you can
        /// add focused resize operations by concatenating the expression @$h=200&w=200@ to the end.
        /// </summary>
        public string ApplicationDisplayPictureResizeUri;
        
        /// <summary>
        /// The game-specific label for this user.
        /// </summary>
        public string GameDisplayName;
        
        /// <summary>
        /// A URI to a picture for a user. Each time you request a picture like this, you can
        /// add focused resize operations by concatenating the expression @$h=200&w=200@ to the end.
        /// </summary>
        public string GameDisplayPictureResizeUri;

        /// <summary>
        /// The player's gamertag.
        /// </summary>
        public string Gamertag;
        
        /// <summary>
        /// The xbox userid.
        /// </summary>
        public string XboxUserId;

        /// <summary>
        /// The gamerscore for this user stored as a string because XUsers API converts it to a string.
        /// </summary>
        public string Gamerscore;
                        
    }
}
