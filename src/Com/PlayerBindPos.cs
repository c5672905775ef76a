/*
 * Defines integer bind-position constants: one wing slot in PlayerBindPos, plus hit, weapon and
 * toe slots in CommonBindPos.
 */
namespace Com
{
    public class PlayerBindPos
    {
        public const int WING = 50;
    }

    public class CommonBindPos
    {
        public const int HitPos = 7;
        public const int RWeapon = 10;
        public const int RToePos = 30;
        public const int LToePos = 31;
    }
}
