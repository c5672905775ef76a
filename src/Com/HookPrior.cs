/*
 * Defines named int priority values that span int.MinValue to int.MaxValue; the fields are static
 * but not readonly, so they can be reassigned.
 */
namespace Com
{
    public static class HookPrior
    {
        public static int Max = int.MaxValue;

        //数据
        public static int PlayerAvatarData = -999;

        //数据
        public static int NpcAvatarData = -100;

        public static int AvatarGenerate = -1;
        public static int Unimportant = 999; //不重要

        public static int NpcInteraction = 0;
        public static int Invisible = 0;

        public static int Min = int.MinValue;
    }
}
