using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace InstallVerification
{
    public class FileCheck
    {
        // 파일에 쓰기 권한이 있는 지 검사하는 방법 1
        // - 쓰기 권한이 있으면 true return
        public static bool HasWritePermissionOnDir(string path)
        {
            var writeAllow = false;
            var writeDeny = false;
            var currentUser = WindowsIdentity.GetCurrent();
            var accessControlList = Directory.GetAccessControl(path);
            if (accessControlList == null)
                return false;
            // Explicit and inherited rules are both read, keyed by SID.
            var accessRules = accessControlList.GetAccessRules(true, true, typeof(SecurityIdentifier));
            if (accessRules == null)
                return false;

            foreach (FileSystemAccessRule rule in accessRules)
            {
                // Only rules for the current user or one of its groups apply.
                if (!rule.IdentityReference.Equals(currentUser.User) && !currentUser.Groups.Contains(rule.IdentityReference))
                    continue;

                // A rule counts only if it covers every Write bit.
                if ((FileSystemRights.Write & rule.FileSystemRights) != FileSystemRights.Write)
                    continue;

                if (rule.AccessControlType == AccessControlType.Allow)
                    writeAllow = true;
                else if (rule.AccessControlType == AccessControlType.Deny)
                    writeDeny = true;
            }

            // Any deny rule on write wins. With no matching rule the result is false.
            return writeAllow && !writeDeny;
        }

        // 파일에 쓰기 권한이 있는 지 검사하는 방법 2
        // - 파일이 Lock 상태이면 true return
        public static bool IsFileLocked(string fullFileName)
        {
            FileInfo file = new FileInfo(fullFileName);
            FileStream stream = null;

            try
            {
                // FileShare.None fails while any other handle is open. A missing file also returns
                // true, because FileNotFoundException derives from IOException.
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {                
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
            return false;
        }
        
        // 폴더에 쓰기 권한이 있는 지 검사하는 방법 3
        // - 폴더가 Lock 상태이면 true return
        public static bool IsDirectoryLocked(string path)
        {
            // The tick suffix gives a name that is not already taken.
            string tempFolder = path + "_" + DateTime.Now.Ticks;
            DirectoryInfo di = new DirectoryInfo(path);
            
            // 폴더명을 바꾸고 원래대로 되돌림
            try
            {
                // MoveTo points di at the new name, so the second call moves the folder back. Any
                // failure counts as locked. If only the second move fails, the folder keeps the
                // temporary name.
                di.MoveTo(tempFolder);
                Thread.Sleep(10);
                di.MoveTo(path);
            }
            catch(Exception ex)
            {
                Utils.WriteLine(ex.Message);
                return true;
            }

            return false;
        }
    }
}
