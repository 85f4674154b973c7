/*
 * Checks a remote service for a newer version and downloads its installer into AppPath. The
 * constructor builds UpdateURL from the controller name and current version, and
 * CheckVersionOnRemote stores the returned link in MSIURL, which DownloadLatestVersion needs
 * before it runs. The download goes to setup.tmp, and on success the completion handler renames it
 * to AppName. HasAPandingVersion detects that file, RunDownloadedMSI starts it and
 * DeleteDownloadedMSI removes it along with the temporary file.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;
using System.Management;
using System.Diagnostics;
using System.IO;

namespace BrileDex
{
    public class EldarexUpdate
    {
        /// <summary>
        /// Application name.
        /// </summary>
        public string AppName { get; set; }
        /// <summary>
        /// Update Controler name.
        /// </summary>
        public string UpdateControlerName { get; set; }
        /// <summary>
        /// Current version of application.
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// Path of application.
        /// </summary>
        public string AppPath { get; set; }

        public string UpdateURL = "";

        public string MSIURL = "";

        /// <summary>
        /// Set application basic properties
        /// </summary>
        /// <param name="InApplicationName">Application Name.</param>
        /// <param name="InVersion">Version number.</param>
        /// <param name="InPath">Path of application installation folder.</param>
        public EldarexUpdate(string InApplicationName, string InVersion, string InPath, string InUpdateControlerName)
        {
            this.AppName = InApplicationName;
            this.Version = InVersion;
            this.AppPath = InPath;
            this.UpdateControlerName = InUpdateControlerName;
            // The version is appended as given, so the service decides from it whether a newer
            // release exists.
            this.UpdateURL = "https://licensing.example/home/" + UpdateControlerName + "?MyVersion=" + this.Version;
        }


        #region CheckLatestVersion

        /// <summary>
        /// This method check if there is a newest version
        /// </summary>
        public bool? CheckVersionOnRemote()
        {
            WebClient wc = null;
            try
            {
                wc = new WebClient();
                var res = wc.DownloadString(UpdateURL);
                // An empty reply means no update is available, which is distinct from a failed
                // request.
                if (res == null || res == "")
                {
                    return false;
                }
                else
                {
                    // Quotes are stripped so that a reply sent as a quoted string becomes a plain
                    // link for the download.
                    MSIURL = res.Replace("\"", "").Trim();
                    return true;
                }
            }
            catch
            {
                // null tells the caller that the check itself failed, as opposed to false for no
                // update.
                return null;
            }
            finally
            {
                if (wc != null)
                {
                    wc.Dispose();
                }
            }
        }

        public bool HasAPandingVersion()
        {
            try
            {
                if (!Directory.Exists(AppPath))
                    return false;
                // A pending version is the installer renamed to AppName by the completion handler.
                if (File.Exists(AppPath + @"\" + AppName))
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        public void DeleteDownloadedMSI()
        {

            try
            {
                // File.Delete does not throw for a missing file, and any other error is ignored.
                File.Delete(AppPath + @"\" + AppName);
                File.Delete(AppPath + @"\" + @"setup.tmp");
            }
            catch
            {
            }
        }

        public void RunDownloadedMSI()
        {
            try
            {
                // Starting the file path lets the system open the installer with its associated
                // program.
                Process.Start(AppPath + @"\" + AppName);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region StartDownload
        /// <summary>
        /// Starts the downloading of newest version
        /// </summary>
        public delegate bool DownloadProgressHandle(int Percent);
        public event DownloadProgressHandle OnDownloadProgress;
        
        /// <summary>
        /// MSIURL must already be set by CheckVersionOnRemote, because an empty string makes the
        /// Uri constructor throw, and this method does not catch it.
        /// </summary>
        public void DownloadLatestVersion()
        {
            using (WebClient wc = new WebClient())
            {
                if (!Directory.Exists(AppPath))
                {
                    Directory.CreateDirectory(AppPath);
                }
                // A leftover temporary file from an earlier attempt is removed before the new
                // download starts.
                if (File.Exists(AppPath + @"\" + @"setup.tmp"))
                {
                    File.Delete(AppPath + @"\" + @"setup.tmp");
                }
                wc.DownloadFileCompleted += new AsyncCompletedEventHandler(Wc_DownloadFileCompleted);
                // The download runs asynchronously, so this method returns before the file
                // arrives, and the result is handled only in the completion handler.
                wc.DownloadFileAsync(new Uri(MSIURL), AppPath + @"\" + @"setup.tmp");
            }


        }

        void Wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                // A failed or cancelled download leaves a partial file, which is deleted.
                // File.Move throws if AppName already exists, and that error is ignored here.
                if (e.Error != null)
                {
                    File.Delete(AppPath + @"\" + "setup.tmp");
                }
                else
                    File.Move(AppPath + @"\" + "setup.tmp", AppPath + @"\" + AppName);
            }
            catch (Exception)
            {
            }
        }

        private void Wc_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {
                    File.Delete(AppPath + @"\" + "setup.tmp");
                }
                else
                    File.Move(AppPath + @"\" + "setup.tmp", AppPath + @"\" + AppName);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
    }
}
