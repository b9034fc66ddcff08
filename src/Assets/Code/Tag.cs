/*
 * Holds tag strings as constants so comparisons avoid repeated literals.
 */
namespace Assets.Code
{
    static class Tag 
    {
        public const string COIN="coin";
        public const string FINISH="finish";
        public const string MUD="mud";
        public const string MENU="menu";
    }
}
