namespace FireEngine
{
    /// <summary>
    /// The position and the orient and scale values are relative to parent.
    /// </summary>
    public interface ILocalGameObject
    {
        ILocalGameObject parent { get; set; }

        string name { get; set; }


        // 相对父级对象的坐标位置
        float posX { get; }
        /// <summary>
        /// posX, posY and posZ are read-only, so a position changes only through SetPostion with
        /// all three axes.
        /// </summary>
        float posY { get; }
        float posZ { get; }


        // Set the current position with x,y,z.
        void SetPostion(float x, float y, float z);


        // 相对父级对象的朝向角度
        float orient { get; set; }


        // 相对父级对象的缩放比例
        float scale { get; set; }


        // 销毁
        void DestroySelf();
    }
}
