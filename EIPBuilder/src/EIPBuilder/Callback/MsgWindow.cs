/*
 * Three holders with the same shape, one for each message window, each keeping static delegates to
 * add a list of messages (returning a Boolean), to clear all messages and to show the window.
 * Assigning a field replaces the hook for the whole process.
 */
using System;
using System.Collections.Generic;
using EIPBuilder.MessageWindow;

namespace EIPBuilder.Callback
{
    /// <summary>
    /// 訊息視窗的掛勾, MainForm.InitCallBackFunc 指定; 未指定前呼叫會丟出 NullReferenceException
    /// </summary>
    public class CheckingMsgWindow
    {
        public static Func<List<CheckingMessage>, Boolean> AddMessages;
        public static Action ClearAllMessages;
        public static Action Show;
    }

    public class ConnectionMsgWindow
    {
        public static Func<List<ConnectionMessage>, Boolean> AddMessages;
        public static Action ClearAllMessages;
        public static Action Show;
    }

    public class OutputMsgWindow
    {
        public static Func<List<OutputMessage>, Boolean> AddMessages;
        public static Action ClearAllMessages;
        public static Action Show;
    }
}
