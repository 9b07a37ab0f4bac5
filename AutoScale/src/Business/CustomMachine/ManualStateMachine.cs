 
/*
 * Lists the three manual-operation states: idle, running and error.
 */
namespace AutoScale.Business.CustomMachine
{
    public enum ManualStateMachine
    {
        IDLE = 0, //空闲.
        RUNNING = 1, //正在运行.
        /// <summary>
        /// Error is 10, not 2, so casts must use the explicit value.
        /// </summary>
        Error = 10, //错误
    }
}
