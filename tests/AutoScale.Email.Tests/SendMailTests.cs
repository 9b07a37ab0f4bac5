using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using AutoScale.Email;
using Xunit;

namespace AutoScale.Email.Tests
{
    public class SendMailTests
    {
        [Fact]
        public void TankNoticeSetInTheDialogReachesTheSmtpServer()
        {
            var peer = Process.Start(new ProcessStartInfo("/usr/bin/python3", "smtp_peer.py 12525")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            });
            Assert.Equal("ready", peer.StandardOutput.ReadLine());

            // What frmEmailConfig's Save writes, then frm_FactoryConfig's test send.
            new EmailConfig { Host = "127.0.0.1", Port = 12525, From = "scale@example.com", Password = "", To = "a@example.com; b@example.com", Subject = "AutoScale" }.Save();
            new SendMail().Send(new MailParameters { TankNo = "2" });

            Assert.True(peer.WaitForExit(10000));
            string mail = peer.StandardOutput.ReadToEnd();
            Assert.Contains("To: a@example.com, b@example.com", mail);
            Assert.Contains("Subject: AutoScale", mail);
            string body = mail.Substring(mail.IndexOf("\n\n") + 2).Trim();
            Assert.Contains("料桶: 2", Encoding.UTF8.GetString(Convert.FromBase64String(body)));
        }
    }
}
