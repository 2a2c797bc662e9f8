/*
 * Helpers that take the fields of one message, wrap it in a one-item list and pass it to the
 * output, connection or checking message window. A reverse lookup also finds which key in the
 * English language resource holds a given text. The window helpers share no state and can be
 * called in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using EIPBuilder;
using EIPBuilder.Utility;
using EIPBuilder.Callback;
using EIPBuilder.MessageWindow;

namespace ECATBuilder
{
    internal static class ECATOutputMsg
    {
        public static string ResourceName(string value, string rexName, string culture)
        {
            // Stays empty when the resource is missing or no entry matches, so callers get ""
            // rather than null.
            string resourceKey = "";
            Stream engStream = null;
            // Only a culture containing "US" opens the English resource stream; for any other
            // culture the stream stays null and no key is found.
            if (culture.Contains("US"))
                engStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("EIPBuilder.Language." + rexName + "_ENG.resources");
            if (engStream == null)
                return resourceKey;
            ResourceReader resourceReader = new ResourceReader(engStream);
            System.Collections.IDictionaryEnumerator enumerator = resourceReader.GetEnumerator();
            // Every entry is scanned with no early exit, so when several keys hold the same text
            // the last one read wins. The match is on the value, which makes this a lookup from
            // displayed text back to its key.
            while (enumerator.MoveNext())
            {
                if (enumerator.Value.Equals(value))
                    resourceKey = enumerator.Key.ToString();
            }
            return resourceKey;
        }

        public static void OutputWindow(string owner, string description, string category, string location, string hint, string tag)
        {
            // The window methods take lists, so each helper wraps its single message in a new
            // one-item list.
            List<OutputMessage> AddMessageList = new List<OutputMessage>();
            OutputMessage addMessage = new OutputMessage();
            addMessage.Owner = owner;
            addMessage.Description = description;
            addMessage.Category = category;
            addMessage.Location = location;
            addMessage.Hint = hint;
            addMessage.Tag = tag;
            AddMessageList.Add(addMessage);
            OutputMsgWindow.AddMessages(AddMessageList);
        }

        public static void ConnectionWindow(string description, string category, string location, ConnectionMessage.MessageType msg, string hint, string tag)
        {
            List<ConnectionMessage> AddMessageList = new List<ConnectionMessage>();
            ConnectionMessage addMessage = new ConnectionMessage();
            addMessage.Description = description;
            addMessage.Category = category;
            addMessage.Location = location;
            addMessage.MsgType = msg;
            addMessage.Hint = hint;
            addMessage.Tag = tag;
            AddMessageList.Add(addMessage);
            ConnectionMsgWindow.AddMessages(AddMessageList);
        }

        public static void CheckingWindow(Form form, string description, string category, string location, CheckingMessage.MessageType msg, string hint, string tag)
        {
            List<CheckingMessage> AddMessageList = new List<CheckingMessage>();
            CheckingMessage addMessage = new CheckingMessage();
            // The cast throws InvalidCastException if the form does not implement
            // ICheckingMsg_Observer, while a null form simply becomes a null owner.
            addMessage.Owner = (ICheckingMsg_Observer)form;
            addMessage.Description = description;
            addMessage.Category = category;
            addMessage.Location = location;
            addMessage.MsgType = msg;
            addMessage.Hint = hint;
            addMessage.Tag = tag;
            AddMessageList.Add(addMessage);
            CheckingMsgWindow.AddMessages(AddMessageList);
        }
    }
}
