using System.Collections.Generic;

namespace OPC.MicroScale.Business.CustomModel
{
    /// <summary>
    /// 一个料桶的配方明细 (同 CustomScale.Business 的 FormulaDetailModel)
    /// </summary>
    public class FormulaDetailModel : global::CustomScale.Business.CustomModel.FormulaDetailModel
    {
    }

    /// <summary>
    /// 配置画面的多语言词组: 组名及其词条
    /// </summary>
    public class WordCodeGroupModel
    {
        public string GroupName { get; set; }
        public List<WordCodeModel> listWordCodes { get; set; } = new List<WordCodeModel>();
    }

    public class WordCodeModel
    {
        public string WordCode { get; set; }
        public string WordContent { get; set; }
    }
}
