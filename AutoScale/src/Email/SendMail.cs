using Common;
using System;
using System.Net;
using System.Net.Mail;

namespace AutoScale.Email
{
    /// <summary>
    /// What a notice mail is about.
    /// </summary>
    public class MailParameters
    {
        /// <summary>
        /// 料桶编号
        /// </summary>
        public string TankNo { get; set; }
    }

    /// <summary>
    /// The mail settings frmEmailConfig keeps in Email.ini next to the program.
    /// </summary>
    public class EmailConfig
    {
        public static string FileName { get { return AppDomain.CurrentDomain.BaseDirectory + "Email.ini"; } }

        /// <summary>
        /// SMTP 服务器
        /// </summary>
        public string Host { get; set; }
        public int Port { get; set; }
        public bool EnableSsl { get; set; }
        /// <summary>
        /// 发件人 (also the SMTP login)
        /// </summary>
        public string From { get; set; }
        /// <summary>
        /// SMTP 密码; no login when empty
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// 收件人, separated by ';' or ','
        /// </summary>
        public string To { get; set; }
        public string Subject { get; set; }

        public static EmailConfig Read()
        {
            string port = INIHelper.Read("Email", "Port", FileName);
            return new EmailConfig
            {
                Host = INIHelper.Read("Email", "Host", FileName),
                Port = string.IsNullOrEmpty(port) ? 25 : int.Parse(port),
                EnableSsl = INIHelper.Read("Email", "EnableSsl", FileName) == "Y",
                From = INIHelper.Read("Email", "From", FileName),
                Password = INIHelper.Read("Email", "Password", FileName),
                To = INIHelper.Read("Email", "To", FileName),
                Subject = INIHelper.Read("Email", "Subject", FileName),
            };
        }

        public void Save()
        {
            INIHelper.Write("Email", "Host", Host, FileName);
            INIHelper.Write("Email", "Port", Port.ToString(), FileName);
            INIHelper.Write("Email", "EnableSsl", EnableSsl ? "Y" : "N", FileName);
            INIHelper.Write("Email", "From", From, FileName);
            INIHelper.Write("Email", "Password", Password, FileName);
            INIHelper.Write("Email", "To", To, FileName);
            INIHelper.Write("Email", "Subject", Subject, FileName);
        }
    }

    /// <summary>
    /// Sends the notice mail through the SMTP server set in frmEmailConfig.
    /// </summary>
    public class SendMail
    {
        public void Send(MailParameters mp)
        {
            EmailConfig config = EmailConfig.Read();
            using (var message = new MailMessage())
            using (var smtp = new SmtpClient(config.Host, config.Port))
            {
                message.From = new MailAddress(config.From);
                foreach (string to in config.To.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
                    message.To.Add(to.Trim());
                message.Subject = config.Subject;
                message.Body = string.Format("机台: {0}\r\n料桶: {1}\r\n时间: {2:yyyy-MM-dd HH:mm:ss}", Mtd.MachineID, mp.TankNo, DateTime.Now);
                smtp.EnableSsl = config.EnableSsl;
                if (!string.IsNullOrEmpty(config.Password))
                    smtp.Credentials = new NetworkCredential(config.From, config.Password);
                smtp.Send(message);
            }
        }
    }
}
