/*
 * Describes one label print job and sends it to a label printer through a native library. A caller
 * fills in the printer name, copy count, optional media setup and lists of text and barcode items,
 * then calls TSCBarcodePrint, which does nothing unless SysteSetting.IsPrint is on. When it runs,
 * the calls go in a fixed order: open the port, set the media, clear the buffer, draw every text
 * item, draw every barcode item, print, then close the port. BaseTSCPrint holds the imported entry
 * points as static extern methods.
 */
using Common;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace AutoScale.Business.Common.SystemClass
{
    /// <summary>
    /// printSetup, printWords and printCodes may be left null; TSCBarcodePrint then falls back to
    /// default media settings or skips that kind of item.
    /// </summary>
    public class PrintBarcode
    {
        public string StationName { get; set; }

        /// <summary>
        /// Handed to openport as its port argument, so it selects which printer receives the job.
        /// </summary>
        public string PrintName { get; set; }

        /// <summary>
        /// Converted to text and passed as the second argument of printlabel; the first argument is
        /// fixed at "1".
        /// </summary>
        public int PrintQty { get; set; }

        public PrintSetup printSetup { get; set; }

        public List<PrintWord> printWords { get; set; }

        public List<PrintCode> printCodes { get; set; }

        /// <summary>
        /// Every value stays a string because setup takes strings; the seven properties are passed
        /// by position, so their order in the call must match the native parameter order.
        /// </summary>
        public class PrintSetup
        {
            /// <summary>
            /// 标签宽度
            /// </summary>
            public string Width { get; set; }
            /// <summary>
            ///  标签高度
            /// </summary>
            public string Height { get; set; }
            /// <summary>
            ///  打印速度
            /// </summary>
            public string Speed { get; set; }
            /// <summary>
            /// 打印浓度
            /// </summary>
            public string Density { get; set; }
            /// <summary>
            /// 传感器类型
            /// </summary>
            public string Sensor { get; set; }
            /// <summary>
            /// 垂直间距
            /// </summary>
            public string Vertical { get; set; }
            /// <summary>
            /// 偏移距离
            /// </summary>
            public string Pchar { get; set; }
        }

        /// <summary>
        /// X through Content are passed in this order to windowsfont, which takes the coordinates,
        /// height, rotation, style and underline as integers and the face name and text as strings.
        /// </summary>
        public class PrintWord
        {
            /// <summary>
            /// 标签左上角的水平位置
            /// </summary>
            public int X { get; set; }
            /// <summary>
            /// 标签左上角的垂直位置
            /// </summary>
            public int Y { get; set; }
            /// <summary>
            /// 字体高度
            /// </summary>
            public int FontHeight { get; set; }
            /// <summary>
            /// 数据输出方向
            /// </summary>
            public int Rotation { get; set; }
            /// <summary>
            /// 字体格式
            /// </summary>
            public int FontStype { get; set; }
            /// <summary>
            /// 是否加下划线
            /// </summary>
            public int FontUnderLine { get; set; }
            /// <summary>
            /// 字体类型
            /// </summary>
            public string FaceName { get; set; }
            /// <summary>
            /// 打印内容
            /// </summary>
            public string Content { get; set; }

            public string Text { get; set; }

            public string Key { get; set; }

        }

        /// <summary>
        /// Unlike PrintWord, coordinates and sizes here are strings, matching the all-string
        /// parameters of barcode; Code holds the data to encode.
        /// </summary>
        public class PrintCode
        {
            /// <summary>
            /// X 坐标
            /// </summary>
            public string X { get; set; }
            /// <summary>
            /// Y 坐标
            /// </summary>
            public string Y { get; set; }
            /// <summary>
            ///类型
            /// </summary>
            public string CodeType { get; set; }
            /// <summary>
            /// 高度
            /// </summary>
            public string Height { get; set; }

            /// <summary>
            /// Passed as the readable argument of barcode, between height and rotation.
            /// </summary>
            public string Readable { get; set; }
            /// <summary>
            /// 数据输出方向
            /// </summary>
            public string Rotation { get; set; }
            /// <summary>
            /// 条码的窄单位元素宽度 (To adjust bar codes height and/or narrow / wide ratio)
            /// </summary>
            public string Narrow { get; set; }
            /// <summary>
            /// 条码的宽单位元素宽度 (To adjust bar codes height and/or narrow / wide ratio)
            /// </summary>
            public string Wide { get; set; }

            public string Text { get; set; }
            /// <summary>
            /// 条码内容
            /// </summary>
            public string Code { get; set; }

        }


        /// <summary>
        /// Builds and prints one label job; exceptions from the native calls reach the caller
        /// unchanged.
        /// </summary>
        public void TSCBarcodePrint()
        {
            try
            {
                // Checked before openport, so with printing off no port is opened and nothing is
                // sent.
                if (!SysteSetting.IsPrint) { return; }
                // The port has to be open before setup, clearbuffer or any drawing call.
                BaseTSCPrint.openport(this.PrintName); //打印机名称
                if (printSetup != null)
                {
                    BaseTSCPrint.setup(printSetup.Width, printSetup.Height, printSetup.Speed, printSetup.Density, printSetup.Sensor, printSetup.Vertical, printSetup.Pchar); //标签大小
                }
                else
                {
                    // Fallback media settings used when no PrintSetup was given, passed in the
                    // same positional order as the branch above.
                    BaseTSCPrint.setup("76", "38", "4", "8", "0", "3", "0"); //标签大小
                }
                // Empties the printer's image buffer so the items drawn below start from a blank
                // label.
                BaseTSCPrint.clearbuffer();
                if (printWords != null)
                {
                    // Text items are drawn in list order, all of them before any barcode.
                    foreach (var words in this.printWords)
                    {
                        BaseTSCPrint.windowsfont(words.X, words.Y, words.FontHeight, words.Rotation, words.FontStype, words.FontUnderLine, words.FaceName, words.Content);
                    }
                }
                if (printCodes != null)
                {
                    foreach (var code in this.printCodes)
                    {
                        // Each barcode field is forwarded as stored, with no conversion or
                        // checking on this side.
                        BaseTSCPrint.barcode(code.X, code.Y, code.CodeType, code.Height, code.Readable, code.Rotation, code.Narrow, code.Wide, code.Code);
                    }
                }
                // Prints what has been drawn into the buffer; it comes after every drawing call so
                // that all items are part of this label.
                BaseTSCPrint.printlabel("1", this.PrintQty.ToString());
                // Releases the port opened above; the next job opens it again.
                BaseTSCPrint.closeport();
            }
            catch
            {
                // Rethrows the same exception object, keeping its original stack trace.
                throw;
            }
        }
    }
    /// <summary>
    /// Each method maps to the export of the same name in TSCLib.dll; strings use the default
    /// DllImport marshalling, which is ANSI, and TSCBarcodePrint ignores the int results.
    /// </summary>
    public class BaseTSCPrint
    {
        [DllImport("TSCLib.dll", EntryPoint = "openport")]
        public static extern int openport(string port);
        [DllImport("TSCLib.dll", EntryPoint = "closeport")]
        public static extern int closeport();
        [DllImport("TSCLib.dll", EntryPoint = "about")]
        public static extern int about();
        [DllImport("TSCLib.dll", EntryPoint = "setup")]
        public static extern int setup(string width, string height, string speed, string density, string sensor, string vertical, string pchar);
        [DllImport("TSCLib.dll", EntryPoint = "clearbuffer")]
        public static extern int clearbuffer();
        [DllImport("TSCLib.dll", EntryPoint = "barcode")]
        public static extern int barcode(string x, string y, string codeType, string height, string readable, string rotation, string narrow, string wide, string code);
        [DllImport("TSCLib.dll", EntryPoint = "printerfont")]
        public static extern int printerfont(string x, string y, string fontName, string rotation, string xmul, string ymul, string content);
        /// <summary>
        /// Takes its numeric arguments as int, unlike printerfont and barcode, which take every
        /// argument as a string.
        /// </summary>
        [DllImport("TSCLib.dll", EntryPoint = "windowsfont")]
        public static extern int windowsfont(int x, int y, int fontHeight, int rotation, int fontStyle, int fontUnderline, string faceName, string content);
        [DllImport("TSCLib.dll", EntryPoint = "sendcommand")]
        public static extern int sendcommand(string command);
        [DllImport("TSCLib.dll", EntryPoint = "downloadpcx")]
        public static extern int downloadpcx(string a, string b);
        [DllImport("TSCLib.dll", EntryPoint = "printlabel")]
        public static extern int printlabel(string a, string b);
        [DllImport("TSCLib.dll", EntryPoint = "formfeed")]
        public static extern int formfeed();
        [DllImport("TSCLib.dll", EntryPoint = "nobackfeed")]
        public static extern int nobackfeed();
    }
}
