using System;

namespace FireEngine
{

    /// <summary>
    /// 逻辑内核接口
    /// </summary>
    public interface IKernel
    {
        /// <summary>
        /// 查找模块, 使用范型T模块类型, 如:
        /// 
        ///     module = GetModule<ModuleClass>();
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        T GetModule<T>() where T : ILogicModule;

        /// <summary>
        /// 查找模块, 使用Type模块类型, 如:
        /// 
        ///     module = GetModule(typeof(ModuleClass));
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        ILogicModule GetModule(Type type);


        /// <summary>
        /// 查找模块, 使用名称, 如:
        /// 
        ///     module = GetModule("ModuleClass");
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        ILogicModule GetModule(string name);


        /// <summary>
        /// 查找所有模块
        /// </summary>
        /// <returns></returns>
        ILogicModule[] GetAllModule();


        /// <summary>
        /// 返回服务端时间戳, 单位:秒
        /// </summary>
        /// <returns></returns>
        long GetServerTimeStamp();


        /// <summary>
        /// 动态添加指令监听器, 指令在动态类别域内
        /// </summary>
        /// <param name="commandID"></param>
        /// <param name="cb"></param>
        /// <param name="prior"></param>
        void AddDynamicCommand(int commandID, LogicEventCallBack cb, int prior = 0);


        /// <summary>
        /// 响应动态指令, 指令在动态类别域内, 相比起静态指令, 提供一部分对延迟初始化的支持
        /// </summary>
        /// <param name="commandID"></param>
        /// <param name="args"></param>
        void CommandDynamic(int commandID, IVarList args = null);


        /// <summary>
        /// 移除动态指令监听器, 指令在动态类别域内
        /// </summary>
        /// <param name="commandID"></param>
        /// <param name="cb"></param>
        void RemoveDynamicCommand(int commandID, LogicEventCallBack cb);
    }

}
