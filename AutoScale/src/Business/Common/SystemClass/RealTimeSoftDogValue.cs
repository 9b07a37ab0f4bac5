using AutoScale.Business.PropertyUI;

namespace AutoScale.Business.Common.SystemClass
{
    /// <summary>
    /// Shared holder for the soft dog notifier.
    /// </summary>
    public class RealTimeSoftDogValue
    {
        public static SoftDogNotify RealTimeSoftDogNotify = new SoftDogNotify();
    }
}
