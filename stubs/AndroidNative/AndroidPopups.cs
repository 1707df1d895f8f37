// Stand-in for Android Native's popups and share (AndroidDialog, AndroidDialogResult, AndroidMessage,
// AndroidSocialGate, SA_StatusBar): a dialog waits until the host answers it (AndroidDialog.Answer);
// messages, shares and the status text are recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AndroidDialogResult { YES, NO }

public class AndroidDialog
{
    static readonly List<AndroidDialog> open = new List<AndroidDialog>();

    public string Title { get; private set; }
    public string Message { get; private set; }
    public event Action<AndroidDialogResult> ActionComplete;

    public static AndroidDialog Create(string title, string message)
    {
        AndroidDialog d = new AndroidDialog { Title = title, Message = message };
        open.Add(d);
        return d;
    }

    // Host: the oldest dialog still waiting for an answer (null when none).
    public static AndroidDialog Pending { get { return open.Count > 0 ? open[0] : null; } }

    // Host: answers the pending dialog.
    public static void Answer(AndroidDialogResult result)
    {
        AndroidDialog d = Pending;
        if (d == null)
            return;
        open.RemoveAt(0);
        if (d.ActionComplete != null)
            d.ActionComplete(result);
    }
}

public class AndroidMessage
{
    public static readonly List<AndroidMessage> Shown = new List<AndroidMessage>();

    public string Title { get; private set; }
    public string Message { get; private set; }

    public static AndroidMessage Create(string title, string message)
    {
        AndroidMessage m = new AndroidMessage { Title = title, Message = message };
        Shown.Add(m);
        return m;
    }
}

public static class AndroidSocialGate
{
    public class Share
    {
        public string Caption, Message;
        public Texture2D Image;
    }

    public static readonly List<Share> Shared = new List<Share>();

    public static void StartShareIntent(string caption, string message, string packageNamePattern)
    {
        StartShareIntent(caption, message, null, packageNamePattern);
    }

    public static void StartShareIntent(string caption, string message, Texture2D image, string packageNamePattern)
    {
        Shared.Add(new Share { Caption = caption, Message = message, Image = image });
    }
}

public static class SA_StatusBar
{
    public static string text { get; set; }
}
