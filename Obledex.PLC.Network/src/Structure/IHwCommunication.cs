/*
 * Declares scan, download and upload against hardware, each taking an integer progress callback
 * and a ReferenceBool cancel flag. Scan and Upload return a MyResult and hand back a Func<bool>
 * through an out parameter, while Download takes its data as an object.
 */
using Obledex.PLC.Common.Utility;
using System;

namespace Obledex.PLC.Network.Structure
{
    public interface IHwCommunication
    {
        MyResult Scan(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion, bool setDefaultParameter);
        MyResult Download(Action<int> progressNotify, object downloadData, ReferenceBool isTaskCanceled, bool compareFirmwareAndDdfVersion, bool isNeedPreDownload, bool isNeedPostDownload);
        MyResult Upload(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion);
    }

}
