/*
 * Pairs a name with its content, and both properties can be changed after construction. ToString
 * joins them as "Name : Content", so ("CPU", "x64") prints "CPU : x64".
 */
using System;

namespace InstallVerification
{
    /// <summary>
    /// 결과 화면에 표시할 정보 항목
    /// </summary>
    public class InfoItem
    {
        public string Name
        {
            get; set;
        }
        public string Content
        {
            get; set;
        }

        public InfoItem(string name, string content)
        {
            this.Name = name;
            this.Content = content;
        }

        public override string ToString()
        {
            return String.Format("{0} : {1}", Name, Content);
        }
    }
}
