/*
 * Moves an EtherCAT project between this editor and a device, and constructing the class with a
 * form and a direction runs the whole upload or download at once. Start shows a modal progress
 * dialog while a worker task runs the steps. The dialog polls the shared static progress value
 * that the steps and the communication layer advance, and its finish callback cancels the token
 * the steps check between stages. A download sends the project file (progress 5 to 50) and then
 * the ENI file (55 to 100), generating either file first when it is missing. An upload receives
 * the project data, unpacks it into the project folder and reloads the project into the main form.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;
using System.Windows.Forms;
using System.IO;
using DevExpress.LookAndFeel;
using Infralution.Localization;
using Delta;
using DevExpress.XtraEditors;
using EIPBuilder.MessageWindow;
using EIPBuilder.EIP;
using EIPBuilder.Utility;
using ECATBuilder.Communication;
using EIPBuilder.NetworkNode;
using Resource.Resx;

namespace ECATBuilder
{
    public class ECATUploadDownload : EIPBuilder.MessageWindow.ICheckingMsg_Observer
    {
        /// <summary>
        /// Created by the parameterless constructor, so every instance has one; the steps add its
        /// last error to their failure messages.
        /// </summary>
        private ECATCommunication ECATComm = null;
        private MainForm mainForm = null;
        private bool IsUpload = false;
        private BaseOperator Operator = null;
        /// <summary>
        /// Static, so one value is shared by every instance. Start resets it to 0, and the steps
        /// pass it by reference to the communication calls so progress made inside them reaches the
        /// dialog through GetPrograssBarVal.
        /// </summary>
        private static int PrograssBarVal = 0;
        /// <summary>
        /// Replaced by Start for each operation; PrograssBarFinish cancels it and Work hands its
        /// token to the steps.
        /// </summary>
        private CancellationTokenSource cts = null;
        /// <summary>
        /// SetText and SetProgressClose stay null until Start binds them to the current progress
        /// dialog; the steps return false at once when SetText is null.
        /// </summary>
        private Action<string> SetText = null;
        private Action SetProgressClose = null;

        public ECATUploadDownload()
        {
            ECATComm = new ECATCommunication();
        }

        /// <summary>
        /// Runs the transfer inside the constructor, so the call returns only after the dialog
        /// closes and the worker finishes. If callingForm is not a MainForm, mainForm is null.
        /// </summary>
        public ECATUploadDownload(Form callingForm, bool isUpload)
            : this()
        {
            this.mainForm = callingForm as MainForm;
            this.IsUpload = isUpload;
            this.Operator = ProjectInfo.GetOperator();
            this.Start();
        }
        /// <summary>
        /// Given to the progress dialog as its way of reading the current percentage.
        /// </summary>
        private int GetPrograssBarVal()
        {
            return PrograssBarVal;
        }
        /// <summary>
        /// Given to the progress dialog as its finish callback. It does not read status; it
        /// requests cancellation, which the steps notice at their next token check or inside the
        /// communication calls.
        /// </summary>
        private void PrograssBarFinish(int status)
        {
            cts.Cancel();
        }

        /// <summary>
        /// Runs on the worker task. The skin and this thread's UI culture are set first so
        /// localized text and message boxes raised from the worker follow the project settings. The
        /// ENI stage runs only after the project stage succeeds, and a failure in either closes the
        /// dialog.
        /// </summary>
        private bool Download(CancellationToken token)
        {
            UserLookAndFeel.Default.SkinName = ProjectInfo.SkinName;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(ProjectInfo.LangCode);
            bool ret = ProjectInfoDownload(token);
            if (!ret)
            {
                SetProgressClose();
                return false;
            }
            ret = EniDownload(token);
            if (!ret)
            {
                SetProgressClose();
                return false;
            }

            return ret;
        }

        private bool EniDownload(CancellationToken token)
        {
            if (SetText == null)
            {
                return false;
            }
            if (token.IsCancellationRequested)
            {
                XtraMessageBox.Show(MultiLanguage.GetString("ECATCom", "UserStop"), "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // The ENI file is read from the project folder. When it is absent, the main form
            // generates it first, and a generation error is shown and ends the step.
            if (!File.Exists(ProjectInfo.ProjectPath + "\\" + ProjectInfo.ProjectName + ProjectInfo.ECAT_ENI_EXT))
            {
                SetText("Generating ENI file...");
                string msg = string.Empty;
                bool ret = mainForm.CreateECATENI(ref msg);
                if (!ret)
                {
                    XtraMessageBox.Show(msg, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            SetText("ENI file convent to data");
            byte[] array = File.ReadAllBytes(ProjectInfo.ProjectPath + "\\" + ProjectInfo.ProjectName + ProjectInfo.ECAT_ENI_EXT);
            // The ENI stage starts at 55 and DownloadEni moves the shared value on from there; 100
            // is set only after success.
            PrograssBarVal = 55;
            bool success = ECATComm.DownloadEni(array, ref PrograssBarVal, token, SetText);
            if (!success)
            {
                XtraMessageBox.Show(MultiLanguage.GetString("ECATUpDown", "DownloadErr") + ": " + ECATComm.GetLastError(), "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            PrograssBarVal = 100;
            return true;
        }
        /// <summary>
        /// First download stage, shaped like EniDownload but for the project UI file and covering
        /// progress 5 to 50. It leaves closing the dialog on failure to Download.
        /// </summary>
        private bool ProjectInfoDownload(CancellationToken token)
        {
            if (SetText == null)
            {
                return false;
            }
            if (token.IsCancellationRequested)
            {
                XtraMessageBox.Show(MultiLanguage.GetString("ECATCom", "UserStop"), "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (!File.Exists(ProjectInfo.ProjectPath + "\\" + ProjectInfo.ProjectName + ProjectInfo.ECAT_UI_FILE_EXT))
            {
                SetText("Generating project files...");
                string msg = string.Empty;
                bool ret = mainForm.CreateECATProject(ref msg);
                if (!ret)
                {
                    XtraMessageBox.Show(msg, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            SetText(MultiLanguage.GetString("ECATUpDown", "Convert") + "...");
            byte[] array = File.ReadAllBytes(ProjectInfo.ProjectPath + "\\" + ProjectInfo.ProjectName + ProjectInfo.ECAT_UI_FILE_EXT);
            PrograssBarVal = 5;
            bool success = ECATComm.DownloadProject(array, ref PrograssBarVal, token, SetText);
            if (!success)
            {
                XtraMessageBox.Show(MultiLanguage.GetString("ECATUpDown", "DownProjectErr") + ": " + ECATComm.GetLastError(), "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            PrograssBarVal = 50;
            return true;
        }

        /// <summary>
        /// Upload worker. Each failure path closes the dialog before returning false, and all but
        /// the empty-data case first show the reason.
        /// </summary>
        private bool ProjectInfoUpload(CancellationToken token)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");
            UserLookAndFeel.Default.SkinName = ProjectInfo.SkinName;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(ProjectInfo.LangCode);
            if (SetText == null)
            {
                return false;
            }
            SetText(MultiLanguage.GetString("ECATUpDown", "Ready") + "...");
            PrograssBarVal = 0;
            byte[] outArray;
            // UploadProject fills outArray and advances the shared progress value from 0.
            bool success = ECATComm.UploadProject(out outArray, ref PrograssBarVal, token, SetText);
            if (!success)
            {
                XtraMessageBox.Show(MultiLanguage.GetString("ECATUpDown", "UpProjectErr") + ": " + ECATComm.GetLastError(), "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                SetProgressClose();
                return false;
            }
            if (outArray == null || outArray.Length == 0)
            {
                SetProgressClose();
                return false;
            }
            // A stop requested after the transfer keeps the received data from being written into
            // the project folder.
            if (token.IsCancellationRequested)
            {
                XtraMessageBox.Show(MultiLanguage.GetString("ECATCom", "UserStop"), "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                SetProgressClose();
                return false;
            }
            SetText(MultiLanguage.GetString("ECATUpDown", "ConvertData") + "...");
            string errorMsg = string.Empty;
            // Passing false makes the converter first write the raw received bytes over the
            // project UI file, then unpack the archive part.
            success = ConvertProjectDataToFile(ref errorMsg, outArray, false);
            if (!success)
            {
                XtraMessageBox.Show(MultiLanguage.GetString("ECATUpDown", "ConvertErr") + ": " + errorMsg, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                SetProgressClose();
                return false;
            }
            PrograssBarVal = 90;
            if (token.IsCancellationRequested)
            {
                XtraMessageBox.Show(MultiLanguage.GetString("ECATCom", "UserStop"), "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                SetProgressClose();
                return false;
            }
            SetText(MultiLanguage.GetString("ECATUpDown", "Load") + "...");
            // Reloads the project from the files just unpacked, so the main form shows the
            // device's copy.
            success = mainForm.LoadSaveFiles(ref errorMsg);
            if (!success)
            {
                XtraMessageBox.Show(MultiLanguage.GetString("ECATBuilder", "LoadErr") + ": " + errorMsg, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                SetProgressClose();
                return false;
            }
            PrograssBarVal = 100;
            return true;
        }

        /// <summary>
        /// Needs at least 32 bytes. The first 32 are skipped, and the rest is written to a
        /// temporary file in the ECATTEMP folder and decompressed into the project folder, so a
        /// 1056-byte upload gives 1024 bytes to Decompress7z. A shorter array makes the allocation
        /// throw. With existProjFile true, the project UI file on disk is left as it is.
        /// </summary>
        public static bool ConvertProjectDataToFile(ref string errorMsg, byte[] projectData, bool existProjFile = true)
        {
            string filePath = ProjectInfo.ProjectPath + "\\" + ProjectInfo.ProjectName + ProjectInfo.ECAT_UI_FILE_EXT;
            if (!existProjFile)
            {
                File.WriteAllBytes(filePath, projectData);
            }
            byte[] compressData = new byte[(projectData.Length - 32)];
            Array.Copy(projectData, 32, compressData, 0, projectData.Length - 32);
            string compressFile = ProjectInfo.EcatProjectPath + "\\ECATTEMP\\" + "Temp_CompressFile";
            File.WriteAllBytes(compressFile, compressData);
            bool ret = EIPBuilder.Utility.Compression.Decompress7z(compressFile, ProjectInfo.ProjectPath);
            if (!ret)
            {
                errorMsg = MultiLanguage.GetString("ECATUpDown", "Decompress");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Both directions follow the same order: reset progress, create the dialog, bind SetText
        /// and SetProgressClose to it, create a fresh cancellation source, start the worker, then
        /// show the dialog modally.
        /// </summary>
        private void Start()
        {
            if (IsUpload)
            {
                MyLogger.Trace(NodeProtocol.ECAT, "Upload");
                PrograssBarVal = 0;
                ProgressBarForm progressForm = new ProgressBarForm(MultiLanguage.GetString("ECATUpDown", "Uploading") + "...",
                                                    new Func<int>(GetPrograssBarVal),
                                                    new Action<int>(PrograssBarFinish));
                SetText = new Action<string>(progressForm.SetTxet);
                SetProgressClose = new Action(progressForm.SetProgressClose);
                cts = new CancellationTokenSource();
                // The task starts before ShowDialog so that work runs while the dialog blocks the
                // UI thread. Result then waits for the task; an exception in the worker is reported,
                // the dialog is closed and the task yields false.
                Task<bool> t = Task<bool>.Factory.StartNew(() => Work(ProjectInfoUpload, "UpProjectErr"));
                progressForm.ShowDialog();
                // Result is read only after ShowDialog returns. The repaint, message and tree
                // refresh that follow run on the calling thread.
                if (t.Result)
                {
                    //Upload info need to udpate networkdiagram
                    mainForm.GetNWForm().GetNetworkDiagram().Repaint_View();
                    XtraMessageBox.Show(MultiLanguage.GetString("ECATUpDown", "CompleteUp"), "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    mainForm.GetProjTreeForm().InitForm();
                }
                return;
            }
        
            MyLogger.Trace(NodeProtocol.ECAT, "Download");
            //Save config file in case of coe offline parameters changed
            if (ProjectInfo.IsOperated)
            {
                string msg = MultiLanguage.GetString("Main", "SAVE_PROJECT_CONFIRM");
                // IsOperated marks unsaved edits. Yes saves before sending, No sends the files as
                // last saved, and Cancel ends the download before any dialog or task is created.
                DialogResult Result = XtraMessageBox.Show(msg, MultiLanguage.GetString("ECATUpDown", "Information"),
                                            MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (Result == DialogResult.Yes)
                {
                    mainForm.SaveProject();
                }
                else if (Result == DialogResult.Cancel)
                {
                    return;
                }
            }

            PrograssBarVal = 0;
            ProgressBarForm progressForm2 = new ProgressBarForm(MultiLanguage.GetString("ECATUpDown", "Downloading") + "...",
                                                new Func<int>(GetPrograssBarVal),
                                                new Action<int>(PrograssBarFinish));
            SetText = new Action<string>(progressForm2.SetTxet);
            SetProgressClose = new Action(progressForm2.SetProgressClose);
            cts = new CancellationTokenSource();
            // Mirrors the upload path; on success it only reports completion.
            Task<bool> t2 = Task<bool>.Factory.StartNew(() => Work(Download, "DownloadErr"));
            progressForm2.ShowDialog();
            if (t2.Result)
            {
                XtraMessageBox.Show(MultiLanguage.GetString("ECATUpDown", "DownENI"), "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// Runs the worker; an exception in it is reported, the dialog is closed and false returned.
        /// </summary>
        private bool Work(Func<CancellationToken, bool> work, string errorKey)
        {
            try
            {
                // cts is the source Start created for this operation, so a cancel from the dialog
                // reaches the running step.
                return work(cts.Token);
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(MultiLanguage.GetString("ECATUpDown", errorKey) + ": " + ex.Message, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                SetProgressClose();
                return false;
            }
        }
        private void cultureManager1_UICultureChanged(CultureInfo newCulture)
        {
            string str = CultureManager.ApplicationUICulture.EnglishName;
        }
        #region -- ICheckingMsg_Observer Member Functions --
        /// <summary>
        /// Implement ICheckingMsg_Observer Member Function
        /// </summary>
        /// <param name="message">Checking message</param>
        public void CheckingMessageDoubleClick(CheckingMessage message)
        {
        }
        #endregion
    }
}
