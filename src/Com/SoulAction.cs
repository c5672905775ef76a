namespace Com
{
    /// <summary>
    /// Action ids are not contiguous: 100 is the basic attack id.
    /// </summary>
    public enum SoulAction
    {
        Idle = 1,               //站立待命
        BattleIdle = 2,         //战斗待命（召唤武魂时使用）
        ShowIdle = 3,           //放出魂灵待机动作-需要魂灵设计，特效
        UIIdle = 4,             //界面展示待机动作（磨魂）

        ShowBirth = 10,         //故事时间轴-魂灵表演

        //-- storybegin
        StoryIdle = 21,     //故事时间轴-忙碌待机
        //-- storyend
        ClickUIShow = 22,       //点击选中

        Atk01 = 100,            //-100 基础攻击 重击动作（先定死，后续支持技能配置）
    }
}
