/*
 * Holds one failed check as its name, what went wrong and what to do, and renders it as the text
 * block shown to the user.
 */
using System;

namespace InstallVerification
{
    /// <summary>
    /// 오류가 발생했을 때 항목 정보를 저장하는 클래스
    /// </summary>
    public class FailItem
    {
        public string Name
        {
            get; set;
        }
        public string Content
        {
            get; set;
        }
        public string Comment
        { 
            get; set; 
        }

        public FailItem()
        {
            this.Name = "";
            this.Content = "";
            this.Comment = "";
        }

        public FailItem(string name, string content, string comment)
        {
            this.Name = name;
            this.Content = content;
            this.Comment = comment;
        }
        
        public override string ToString()
        {
            // Example: ("Port", "in use", "Free it") gives "[FAIL] Port : in use", then "<To Do>"
            // and "Free it" on their own lines; MainForm colors text by these markers and by the
            // first line break.
            return String.Format("[FAIL] {0} : {1}\r\n<To Do>\r\n{2}", Name, Content, Comment);
        }
    }
}
