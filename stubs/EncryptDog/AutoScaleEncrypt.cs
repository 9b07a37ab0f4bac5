// Stand-in for the dongle SDK's AutoScaleEncrypt (a smart-card reader and its card), written from its
// caller EncryptDogMtd: only the members it uses. No reader or card is here, so every check answers
// 'no dongle' through DogLoginFailEvent, raised before the call returns, and no date is known.
namespace AutoScaleEncryptDogMtd
{
    public delegate void EncryptDogEventHandler(object obj);

    public class AutoScaleEncrypt
    {
        /// <summary>状态: 无加密狗</summary>
        public const string NoDongle = "SCHPIN_NO_DONGLE";

        public event EncryptDogEventHandler DogLoginFailEvent;
        public event EncryptDogEventHandler FactoryTestEvent;
        public event EncryptDogEventHandler ExpDateCheckFailEvent;
        public event EncryptDogEventHandler ExpDataPastEvent;
        public event EncryptDogEventHandler DogCheckPassEvent;
        public event EncryptDogEventHandler DoTimerDogCheckEvent;

        /// <summary>
        /// checkInterval: the SDK's timed re-check; with no dongle the first check already fails, so
        /// no timer runs here.
        /// </summary>
        public AutoScaleEncrypt(int checkInterval)
        {
        }

        /// <summary>
        /// 加密狗检查: 无加密狗, 登录失败
        /// </summary>
        public void AutoScaleEncryptDogCheck(bool isAppCheck)
        {
            DogLoginFailEvent?.Invoke(NoDongle);
        }

        /// <summary>
        /// 加密狗有效期: 无加密狗时为空
        /// </summary>
        public string GetExpiryDate()
        {
            return string.Empty;
        }
    }
}
