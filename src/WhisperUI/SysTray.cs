/*
 * An ISysTray that stores ShowWindow and HideWindow delegates but never invokes them; its
 * constructor, click handler and IntoIcon have empty bodies.
 */
using System;

using Microsoft.UI.Xaml;
using Microsoft.Windows.AppLifecycle;

using Windows.ApplicationModel.Resources.Core;

namespace WhisperUI;


public class SysTray : ISysTray
{
    public Action ShowWindow { get; set; }
    public Action HideWindow { get; set; }

    public SysTray()
    {

    }
    void NIcon_Click(object sender, EventArgs e)
    {
    }


    public void IntoIcon()
    {
    }
}
