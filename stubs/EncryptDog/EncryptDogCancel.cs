// Stand-in for the dongle service's EncryptDogCancel, written from its caller EncryptDogMtd: the check
// is never cancelled here, so ISEncrypt always answers false.
namespace EncryptDogCancel
{
    public class EncryptDogCancel
    {
        /// <summary>
        /// 是否取消加密狗检查
        /// </summary>
        public bool ISEncrypt()
        {
            return false;
        }
    }
}
