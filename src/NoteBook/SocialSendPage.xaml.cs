/*
 * Composes and posts a Weibo status. Every text change recounts the length in Weibo units, updates
 * the remaining-count label, sets the blank and over-limit flags, and enables or disables the
 * first app bar button. Send runs only when neither flag is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Pelrozo.WindowsPhone.Social.Weibo;
using System.Text.RegularExpressions;

namespace NoteBook
{
    public partial class SocialSendPage : PhoneApplicationPage
    {
        /// <summary>
        /// Set by GetContentLengthString; together with _isBlank it gates AppbarSendClick.
        /// </summary>
        bool _isOutOfRange = false;
        bool _isBlank = false;
        public SocialSendPage()
        {
            InitializeComponent();
        }
       
        private void Send()
        {
            sb_busy.Begin();
            // A null error means success, and the page shows a confirmation and goes back;
            // otherwise it shows the error and stays on this page.
            WeiboClient.Send(ptb_status.Text.Trim(), error =>
            {
                sb_busy.Stop();
                if (error == null)
                {
                    MessageBox.Show("发送成功");
                    NavigationService.GoBack();
                    return;
                }
                MessageBox.Show("发送失败: " + error);
            });
        }

        private void AppbarSendClick(object sender, EventArgs e)
        {
            if (!_isBlank && !_isOutOfRange)
            {
                Send();
            }            
        }

        private void PtbStatusTextChanged(object sender, TextChangedEventArgs e)
        {
            txtLeftCount.Text = GetContentLengthString(ptb_status.Text);
        }

        public string GetContentLengthString(string text)
        {
            text = text.Trim();
            // Line breaks are normalized to one character each before counting.
            text = Regex.Replace(text, "\r\n", "\n");
            int usedCount = 0;
            if (text.Length > 0)
            {
                _isBlank = false;

                int maxShortWeiboLength = 41;
                int maxLongWeiboLength = 140;
                int shortUrlLength = 20;

                string newText = text;

                // Each http link is weighed on its own, as its characters plus one more for each
                // non-ASCII character. Links starting with t.cn stay in the text and count as
                // ordinary characters. Links to weibo.com and weibo.cn count in full up to 41 and
                // as 20 up to 140. Other links count 20 up to 140. Past 140, any weighed link
                // counts len minus 120.
                MatchCollection matches = Regex.Matches(text, @"http://[a-zA-Z0-9]+(\.[a-zA-Z0-9]+)+([-A-Z0-9a-z_$.+!*()/\\\,:;@&=?~#%]*)*");
                for (int i = 0, ii = matches.Count; i < ii; i++)
                {
                    string item = matches[i].Value;
                    int len = item.Length + Regex.Matches(item, @"[^\x00-\x80]").Count;
                    if (!Regex.IsMatch(item, @"^(http://t.cn)"))
                    {
                        if (Regex.IsMatch(item, @"^(http:\/\/)+(weibo.com|weibo.cn)"))
                        {
                            usedCount += len <= maxShortWeiboLength ? len : (len <= maxLongWeiboLength ? shortUrlLength : len - maxLongWeiboLength + shortUrlLength);
                        }
                        else
                        {
                            usedCount += len <= maxLongWeiboLength ? shortUrlLength : len - maxLongWeiboLength + shortUrlLength;
                        }

                        // Removing a weighed link keeps it from being counted again as plain text.
                        newText = newText.Replace(item, "");
                    }
                }

                usedCount = (int)Math.Ceiling((usedCount + newText.Length + Regex.Matches(newText, @"[^\x00-\x80]").Count) / 2d);
            }
            else
            {
                // Empty text leaves usedCount at 0, so 140 remain, and the button stays disabled
                // because the enable check below needs fewer than 140.
                _isBlank = true;
                _isOutOfRange = false;
                ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = false;
            }

            int remainingCount = 140 - usedCount;
            string pattern;
            if (remainingCount >= 0)
            {
                pattern = "还可输入{0:N0}个字";

                _isOutOfRange = false;
                // Any non-empty text uses at least one unit, so this enables sending whenever
                // something is typed within the limit.
                if (remainingCount < 140)
                {
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = true;
                }
            }
            else
            {
                pattern = "已经超过{0:N0}个字";

                _isOutOfRange = true;
                ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = false;
            }

            // The label shows the distance from the limit either way, formatted with N0 group
            // separators.
            return string.Format(pattern, Math.Abs(remainingCount));
        }

    }
}
