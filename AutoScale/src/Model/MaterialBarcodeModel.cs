namespace AutoScale.Model
{
    /// <summary>
    /// 扫描的原料条码及操作人 (op1)
    /// </summary>
    public class MaterialBarcodeModel
    {
        public string Barcode { get; set; }
        public string op1 { get; set; }
    }
}
