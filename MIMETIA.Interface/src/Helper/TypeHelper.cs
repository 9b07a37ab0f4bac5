using System;
using System.ComponentModel;
using System.Reflection;

namespace MIMETIA.Interface.Helper
{
    /// <summary>
    /// 类型 [枚举] 类
    /// </summary>
    public static class TypeHelper
    {
        /// <summary>
        ///  根据  泛型枚举 获取 valueKind 的  Description 
        /// </summary>
        /// <typeparam name="T">枚举类型</typeparam>
        /// <param name="en">枚举类型值</param>
        /// <returns></returns>
        public static string GetDescription<T>(this T en)
        {
            // This returns the DescriptionAttribute text, else the enum member name, and "" if
            // anything throws.
            try
            {                
                //获取 当前 枚举类型的 Type
                Type typeDescription = en.GetType();
                //获取 当前枚举类型的 字符串信息
                MemberInfo[] members = typeDescription.GetMember(en.ToString());
                if (members != null && members.Length > 0)
                {
                    //获取  Description 标记的属性 ， API ：Attribute 类 
                    object[] objs = members[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if (objs != null && objs.Length > 0)
                        //返回 Description 标记的属性 信息。
                        return ((DescriptionAttribute)objs[0]).Description;
                }
                //如果没有  Description 标记的属性 信息 ，返回枚举的 字符串
                return en.ToString();
            }
            catch (Exception e)
            {
                // A null argument ends up here, is logged as Error and yields "".
                Log.Log.GetIns().WriteErrorLog(e, Log.Log.LogType.Error);
                return "";
            }
        }
    }
}
