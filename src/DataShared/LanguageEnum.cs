namespace DataShared
{
    /// <summary>
    /// User-interface language. The program's texts exist in English only.
    /// </summary>
    public enum LanguageEnum
    {
        English = 0
    }
}
