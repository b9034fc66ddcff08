/*
 * Names fixed layer numbers so code avoids literal integers.
 */
namespace Assets.Code
{
    static class Layer 
    {
        /// <summary>
        /// Every value is under 32, so each fits one bit of an int mask.
        /// </summary>
        public const int DEFAULT = 0;
        public const int UI = 5;
        public const int WATER = 4;
        public const int WHEEL = 8;
        public const int BODY = 9;
        public const int MENU = 10;
        public const int BRIDGE = 11;
        public const int CARGO = 12;
        public const int FLOATER = 13;
        public const int ENEMY_WHEEL = 17;
        public const int TERRAIN = 18;
    }
}
