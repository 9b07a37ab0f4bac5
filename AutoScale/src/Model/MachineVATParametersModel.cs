namespace AutoScale.Model
{
    /// <summary>
    /// 机台 (料桶) 的阀门/电机参数
    /// </summary>
    public class MachineVATParametersModel
    {
        public string Corp { get; set; }
        public int MachineID { get; set; }
        public int MachineCode { get; set; }
        /// <summary>料桶, 如 NO.1</summary>
        public string ChannelNo { get; set; }
        public int BigMotorRPM { get; set; }
        public int BigMotorHighFreouency { get; set; }
        public int BigMotorLowFreouency { get; set; }
        public int BigMotorReductionRatio { get; set; }
        public decimal BigMotorAngle { get; set; }
        public int SmallMotorRPM { get; set; }
        public int SmallMotorFreouency { get; set; }
        public int SmallMotorReductionRatio { get; set; }
        public decimal FirstSpeed { get; set; }
        public decimal FirstAngle { get; set; }
        public decimal FirstInertia { get; set; }
        public decimal SecondSpeed { get; set; }
        public decimal SecondAngle { get; set; }
        public decimal SecondTime { get; set; }
        public decimal SecondInertia { get; set; }
        public decimal ThirdSpeed { get; set; }
        public decimal ThirdAngle { get; set; }
        public decimal ThirdTime { get; set; }
        public decimal ThirdInertia { get; set; }
        public decimal InchingSpeed { get; set; }
        public decimal InchingTime { get; set; }
        public decimal InchingInertia { get; set; }
    }
}
