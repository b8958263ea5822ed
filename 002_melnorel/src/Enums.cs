namespace melnorel
{
    /// <summary>
    /// Named phrase numbers; each is the number the other screens read for the same text.
    /// </summary>
    public static class Enums
    {
        public enum phrasesList
        {
            missed_field = 11, global_saveok = 31, global_undo = 32, admindoc_lblLTD = 39
        }
    }
}
