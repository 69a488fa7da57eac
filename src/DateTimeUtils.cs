namespace SeldavexStatic
{
    /// <summary>
    /// Time constants.
    /// </summary>
    public static class DateTimeUtils
    {
        // Секунд в сутках: 24 * 60 * 60
        public const int SecInDay = 86400;
    }
}
