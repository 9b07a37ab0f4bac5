namespace AutoScale.Business.Common
{
    /// <summary>
    /// 语言资源: the keys of Resources/Resources.{lang}.xaml that the alarm texts are looked up by
    /// (Application.Current.FindResource(key.ToString())).
    /// </summary>
    public class StringResources
    {
        public enum ResourceKeyManager
        {
            AF001,
            AF002,
            AF003,
            AF004,
            AF005,
            AF006,
            AF007,
            AF008,
            AG108,
            AG109,
            AG110,
            AG111,
            AG112,
            AG113,
            AG114,
            AG117,
            AG118,
            AG120,
            AG133,
            AG134,
            AG135,
            AG136,
        }
    }
}
