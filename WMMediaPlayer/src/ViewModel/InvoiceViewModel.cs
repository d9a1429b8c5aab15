/*
 * Backs an invoice request form: the user enters a phone number, an order number and invoice
 * details, which are sent to the invoice service. PhoneNumber and OrderNo are checked against
 * their validation attributes. Field errors are reported through IDataErrorInfo, but only once a
 * field has been edited, since every field setter clears IsInitialize. On a successful answer the
 * PDF link and a Base64 QR code are kept for the download and popup commands. Dialogs are shown in
 * the container registered as "hcInvoice", and LoadedMethod must receive the hosting window before
 * the close branch of CommitMethod can act.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Data;
using HandyControl.Tools.Extension;
using Netpower.AppBase;
using Netpower.AppBase.Invoice;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using WMMediaPlayer.Control;
using WMMediaPlayer.Pay.EntityClass;
using WMMediaPlayer.Util;
using WMMediaPlayer.View.Component.Dialog;
using Window = System.Windows.Window;

namespace WMMediaPlayer.ViewModel
{
    /// <summary>
    /// 提交订单VM
    /// </summary>
    public class InvoiceViewModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {

        public ICommand CommitCommand { get; set; }
        public ICommand LoadedCommand { get; set; }
        public ICommand DownloadCommand { get; set; }

        public ICommand ShowPopupCommand { get; set; }

        Window _window { get; set; }

        /// <summary>
        /// Starts true so a freshly opened form shows no validation errors until the user types.
        /// </summary>
        bool _isInitialize = true;

        /// <summary>
        /// 代表是否更改过信息
        /// </summary>
        public bool IsInitialize
        {
            get { return _isInitialize; }
            set => Set(ref _isInitialize, value, false, nameof(IsInitialize));
        }
        public string this[string columnName]
        {
            get
            {
                // An empty string tells WPF there is no error.
                if (IsInitialize)
                {
                    return string.Empty;
                }
                var context = new ValidationContext(this, null, null);
                context.MemberName = columnName;
                var results = new List<ValidationResult>();
                // Reads the named property by reflection and checks only that property's
                // attributes.
                var isValid = Validator.TryValidateProperty(GetType().GetProperty(columnName)?.GetValue(this), context, results);
                if (isValid)
                {
                    if (ErrorDictionary.ContainsKey(columnName))
                    {
                        ErrorDictionary.Remove(columnName);
                    }
                    return null;
                }
                else
                {
                    // Failing properties keep all their messages joined by newlines, and a
                    // property that passes is removed, so the dictionary holds only current
                    // errors.
                    ErrorDictionary[columnName] = string.Join(Environment.NewLine, results.Select(t => t.ErrorMessage).ToArray());
                }
                var first = results.FirstOrDefault();
                if (first == null)
                {
                    return null;
                }
                // WPF shows only this first message as the field error.
                return first.ErrorMessage;
            }
        }

        public Dictionary<string, string> ErrorDictionary = new Dictionary<string, string>();

        public string Error => null;

        /// <summary>
        /// Required rejects an empty value, while the pattern wants 11 digits, a leading 1 and a
        /// second digit from 3 to 9. A number starting 12 fails, and so does a 10-digit number.
        /// </summary>
        [Required(ErrorMessage ="请输入手机号")]
        [RegularExpression("^1[3456789]\\d{9}$", ErrorMessage ="请输入正确的手机号")]
        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                Set(ref _phoneNumber, value, false, nameof(PhoneNumber));
                // Any edit switches the form out of its initial state, turning on per-field error
                // display.
                IsInitialize = false;
            }
        }

        /// <summary>
        /// MinLength counts characters, so a 9-character order number fails, while an empty one is
        /// caught by Required.
        /// </summary>
        [Required(ErrorMessage = "请输入订单号")]
        [MinLength(10,ErrorMessage = "请输入正确的订单号（不少于10位）")]
        public string OrderNo
        {
            get => _orderNo;
            set
            {
                Set(ref _orderNo, value, false, nameof(OrderNo));
                IsInitialize = false;
            }
        }

        public string InvoiceTitle
        {
            get => _InvoiceTitle;
            set
            {
                Set(ref _InvoiceTitle, value, false, nameof(InvoiceTitle));
                IsInitialize = false;
            }
        }

        public string Duty
        {
            get => _duty;
            set
            {
                Set(ref _duty, value, false, nameof(Duty));
                IsInitialize = false;
            }
        }
        public string Address
        {
            get => _address;
            set
            {
                Set(ref _address, value, false, nameof(Address));
                IsInitialize = false;
            }
        }
        public string BankName
        {
            get => _bankName;
            set
            {
                Set(ref _bankName, value, false, nameof(BankName));
                IsInitialize = false;
            }
        }
        public string BankAccount
        {
            get => _bankAccount;
            set
            {
                Set(ref _bankAccount, value, false, nameof(BankAccount));
                IsInitialize = false;
            }
        }
        public string Email
        {
            get => _Email;
            set
            {
                Set(ref _Email, value, false, nameof(Email));
                IsInitialize = false;
            }
        }
        public string Remarks
        {
            get => _remarks;
            set
            {
                Set(ref _remarks, value, false, nameof(Remarks));
                IsInitialize = false;
            }
        }

        bool _IsOpenSucceedInfo;
        public bool IsOpenSucceedInfo
        {
            get => _IsOpenSucceedInfo;
            set
            {
                Set(ref _IsOpenSucceedInfo, value, false, nameof(IsOpenSucceedInfo));
                RaisePropertyChanged(nameof(IsOpenSucceedInfo));
            }
        }

        bool  _IsLoading;

        public bool IsLoading
        {
            get => _IsLoading;
            set
            {
                Set(ref _IsLoading, value, false, nameof(IsLoading));
                RaisePropertyChanged(nameof(IsLoading));
                RaisePropertyChanged(nameof(IsLoadingEnabled));
            }
        }

        /// <summary>
        /// Read-only negation used while a request is running; it changes only through the
        /// notifications in IsLoading's setter.
        /// </summary>
        public bool IsLoadingEnabled
        {
            get => !_IsLoading;
        }

        ImageSource _QrCode;
        /// <summary>
        /// 支付二维码图片
        /// </summary>
        public ImageSource QrCode
        {
            get => _QrCode;
            set
            {
                Set(ref _QrCode, value, false, nameof(QrCode));
                RaisePropertyChanged(nameof(QrCode));
            }
        }

        /// <summary>
        /// 下载PDF的URL
        /// </summary>
        string DownloadPdfUrl { get; set; }


        string _phoneNumber, _orderNo, _InvoiceTitle, _duty ,_address ,_bankName ,_bankAccount ,_Email   ,_remarks;

        public InvoiceViewModel()
        {
            CommitCommand = new RelayCommand<string>(CommitMethod);
            LoadedCommand = new RelayCommand<Window>(LoadedMethod);
            DownloadCommand = new RelayCommand(DownloadMethod);
            ShowPopupCommand = new RelayCommand(ShowPopupMethod);
        }

        /// <summary>
        /// Before a successful submit DownloadPdfUrl is null, Start throws, and the Key152 tip is
        /// shown instead.
        /// </summary>
        async void DownloadMethod()
        {
            try
            {
                // Starting a URL opens it with the system's default handler.
                Process.Start(DownloadPdfUrl);
            }
            catch (Exception)
            {
                await this.ShowTipText(LanguageHelper.GetValue("Key152") ,"hcInvoice");
            }
        }

        async void ShowPopupMethod()
        {
            // QrCode is set only by a successful submit, so the Key153 tip is shown before that.
            if (QrCode != null)
            {
                await Dialog.Show(new ShowImgView(QrCode), "hcInvoice").GetResultAsync<bool>();
            }
            else
            {
                await this.ShowTipText(LanguageHelper.GetValue("Key153"), "hcInvoice");
            }
        }

        void LoadedMethod(Window window)
        {
            this._window = window;
        }

        /// <summary>
        /// 确定执行方法
        /// </summary>
        /// <param name="_type">1提交订单，其它关闭窗口</param>
        void CommitMethod(string _type)
        {
            // _type "1" submits; "0" closes with DialogResult false, and any other value closes
            // with true.
            if (_type == "1")
            {
                Submit();
            }
            else
            {
                // Setting DialogResult works only for a window shown with ShowDialog. A null
                // window from a skipped Loaded call leaves the dialog open.
                if (_window != null)
                _window.DialogResult = _type == "0" ? false : true;
                _window?.Close();
            }
        }

        /// <summary>
        /// 显示提示依据
        /// </summary>
        public async Task ShowTipText(string text, string name = "hcInvoice")
        {
            // Clearing IsLoading here ends the busy state whenever any tip is shown, including the
            // answer after a submit.
            IsLoading = false;
            await Dialog.Show(new UserTipText2(), name).Initialize<UserTipTextViewModel>(v =>
            {
                v.TextTip = text;
                v.TextType = true;
            }).GetResultAsync<bool>();
        }

        /// <summary>
        /// 提交发票申请：按各字段的校验规则检查，首个错误以提示显示；通过后交给发票服务并显示其答复，
        /// 成功的答复带 PDF 下载地址和二维码
        /// </summary>
        async void Submit()
        {
            var results = new List<ValidationResult>();
            // Validates every annotated property regardless of IsInitialize, so an untouched form
            // still fails on Required; only the first error is shown.
            if (!Validator.TryValidateObject(this, new ValidationContext(this, null, null), results, true))
            {
                await ShowTipText(results[0].ErrorMessage);
                return;
            }
            IsLoading = true;
            // All nine fields are copied into one InvoiceInfo, and the answer's Message is shown
            // whether or not it succeeded.
            var answer = await AppManager.Current.Invoice.ApplyInvoiceAsync(new InvoiceInfo { PhoneNumber = PhoneNumber, OrderNo = OrderNo, InvoiceTitle = InvoiceTitle, Duty = Duty, Address = Address, BankName = BankName, BankAccount = BankAccount, Email = Email, Remarks = Remarks });
            if (answer.IsSuccess)
            {
                DownloadPdfUrl = answer.PdfUrl;
                // The answer's QR code arrives as Base64 text and is decoded to an image for the
                // popup.
                QrCode = ImageSourceHelper.Base64ToImageSource(answer.QrCode);
                // Opens the success panel; IsLoading is turned off by the ShowTipText call that
                // follows.
                IsOpenSucceedInfo = true;
            }
            await ShowTipText(answer.Message);
        }
    }
}
