namespace Users
{
    public static class Picture
    {
        /// <summary>
        /// Requested size of a gamer or application picture.
        /// </summary>
        public enum Size
        {
            Small,
            Medium,
            Large,
        }
    }
}
