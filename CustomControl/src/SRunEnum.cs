namespace CustomControl
{
    /// <summary>
    /// What the run button (ccSRun) offers, and so what a click asks for. The windows name the same six
    /// actions in their own words, so each action carries every name a window uses:
    /// start, manual, reset, pause, continue and a state where a click does nothing.
    /// </summary>
    public enum SRunEnum
    {
        /// <summary>Start a run (machine ready in automatic mode).</summary>
        Ready = 0,
        Run = Ready,
        Start = Ready,
        启动 = Ready,

        /// <summary>Machine in manual mode: open the manual screen.</summary>
        Manual = 1,
        Obstruct = Manual,
        重置 = Manual,

        /// <summary>Machine in error: reset the system.</summary>
        Reset = 2,
        重启 = Reset,

        /// <summary>Machine running: pause.</summary>
        Pause = 3,
        下料 = Pause,

        /// <summary>Machine paused: continue.</summary>
        ReStart = 4,
        Continued = ReStart,
        Continue = ReStart,
        待机 = ReStart,

        /// <summary>No machine bound: a click does nothing.</summary>
        Stop = 5,
        Halt = Stop,
        Alarm = Stop,
        暂停 = Stop,
    }
}
