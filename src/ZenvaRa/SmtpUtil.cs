using System;
using System.Text;
using System.Net.Mail;

namespace ZenvaRa
{
    public class SmtpUtil
    {
        private SmtpClient m_Smtp;
        private MailMessage m_Message;

        public SmtpUtil(string host, int port)
        {
            m_Smtp = new SmtpClient(host, port);
            m_Message = new MailMessage();
            m_Message.BodyEncoding = Encoding.GetEncoding(50222);
        }

        //
        // properties
        //
        public MailAddress From
        {
            set { m_Message.From = value; }
        }

        public String Subject
        {
            set
            {
                Encoding iso = Encoding.GetEncoding("ISO-2022-JP");
                string fmt = @"=?{0}?B?{1}?=";
                string subject = String.Format(fmt, "iso-2022-jp",
                    Convert.ToBase64String(iso.GetBytes(value)));
                m_Message.Subject = subject;
            }
        }
        public String Body
        {
            get { return m_Message.Body; }
            set { m_Message.Body = value; }
        }

        public MailAddressCollection To
        {
            get { return m_Message.To; }
        }
        public MailAddressCollection CC
        {
            get { return m_Message.CC; }
        }
        public MailAddressCollection Bcc
        {
            get { return m_Message.Bcc; }
        }
        public System.Net.ICredentialsByHost Credentials
        {
            set { m_Smtp.Credentials = value; }
        }

        //
        //  SMTP SEND
        //
        public void Send()
        {
            m_Smtp.Send(m_Message);
        }
    }
}
