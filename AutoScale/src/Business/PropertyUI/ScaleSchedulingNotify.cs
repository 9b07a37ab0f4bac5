/*
 * Carries the scheduling state of one weighing job for binding: work order identity, batch
 * counters, progress flags, product and formula, and the material and alarm lists that go with it.
 * Every notifying setter raises PropertyChanged on each assignment, even when the value is the
 * same, so bindings refresh on every write. IsManualFormula and the three lists are plain
 * auto-properties that raise nothing. The lists are null until a caller assigns them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AutoScale.Business.PropertyUI
{
    /// <summary>
    /// For runtime serialization of an instance with filled lists, the list element types must be
    /// serializable too.
    /// </summary>
    [Serializable]
    public class ScaleSchedulingNotify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 工单号
        /// </summary>
        private string _WorkOrderNo="";
        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo
        {
            get { return _WorkOrderNo; }
            set
            {
                // There is no equality check here: writing the current value still notifies,
                // unlike the change-only setters in WorkOrderModel.
                _WorkOrderNo = value;
                OnPropertyChanged("WorkOrderNo");
            }
        }

        /// <summary>
        /// 是否手工配方
        /// </summary>
        public bool IsManualFormula { get; set; }

        private int _WorkOrderid = 0;
        /// <summary>
        /// 工单主表ID
        /// </summary>
        public int WorkOrderid
        {
            get { return _WorkOrderid; }
            set
            {
                _WorkOrderid = value;
                OnPropertyChanged("WorkOrderid");
            }
        }
        /// <summary>
        /// Batch and CurrentBatch are stored independently; nothing here keeps CurrentBatch within
        /// Batch or advances it.
        /// </summary>
        private int _Batch = 0;
        /// <summary>
        /// 生产批次
        /// </summary>
        public int Batch
        {
            get { return _Batch; }
            set
            {
                _Batch = value;
                OnPropertyChanged("Batch");
            }
        }
        private int _CurrentBatch = 0;
        /// <summary>
        /// 当前批次
        /// </summary>
        public int CurrentBatch
        {
            get { return _CurrentBatch; }
            set
            {
                _CurrentBatch = value;
                OnPropertyChanged("CurrentBatch");
            }
        }

        /// <summary>
        /// Nothing in this class ties isWeighing, isEmptyBarrel and isComplete together; a caller
        /// can set any combination of them.
        /// </summary>
        private bool _isWeighing = false;
        /// <summary>
        /// 在称量中
        /// </summary>
        public bool isWeighing
        {
            get { return _isWeighing; }
            set
            {
                _isWeighing = value;
                OnPropertyChanged("isWeighing");
            }
        }
        private bool _isEmptyBarrel = false;
        /// <summary>
        /// 是否放料
        /// </summary>
        public bool isEmptyBarrel
        {
            get { return _isEmptyBarrel; }
            set
            {
                _isEmptyBarrel = value;
                OnPropertyChanged("isEmptyBarrel");
            }
        }

        /// <summary>
        /// Starts true, so a freshly created job reads as complete until a caller sets it false.
        /// </summary>
        private bool _isComplete = true;
        /// <summary>
        /// 完成
        /// </summary>
        public bool isComplete
        {
            get { return _isComplete; }
            set
            {
                _isComplete = value;
                OnPropertyChanged("isComplete");
            }
        }
        private string _ProductNo="";
        public string ProductNo
        {
            get { return _ProductNo; }
            set
            {
                _ProductNo = value;
                OnPropertyChanged("ProductNo");
            }
        }
        /// <summary>
        /// 配方号
        /// </summary>
        private string _FormulaNo="";
        /// <summary>
        /// FormulaNo and FormulaName are set separately; a binding may briefly show a new number
        /// next to the old name between the two assignments.
        /// </summary>
        public string FormulaNo
        {
            get { return _FormulaNo; }
            set
            {
                _FormulaNo = value;
                OnPropertyChanged("FormulaNo");
            }
        }
        /// <summary>
        /// 配方名称
        /// </summary>
        private string _FormulaName="";
        public string FormulaName
        {
            get { return _FormulaName; }
            set
            {
                _FormulaName = value;
                OnPropertyChanged("FormulaName");
            }
        }

        /// <summary>
        /// Defaults to false and, like the other setters, raises PropertyChanged on every write,
        /// including writes of the same value.
        /// </summary>
        private bool _isUpdate = false;
        public bool isUpdate
        {
            get { return _isUpdate; }
            set
            {
                _isUpdate = value;
                OnPropertyChanged("isUpdate");
            }
        }
        /// <summary>
        /// 气动物料列表
        /// </summary>
        public List<StationUI.FormulaModel> listFormulaModels { get; set; }
        /// <summary>
        /// 外部物料列表
        /// </summary>
        public List<StationUI.FormulaModel> listOutsideFormulaModels { get; set; }
        /// <summary>
        /// 音响警报列表
        /// </summary>
        public List<StationUI.AlarmInformationModel> listAlarmInformationModels { get; set; }
    }
}
