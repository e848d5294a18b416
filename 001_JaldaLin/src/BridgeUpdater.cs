/*
 * Runs one bridge firmware transfer at a time through a shared BridgeUpdater and forwards its
 * progress, formatting and finish events to one listener. Start creates a BridgeUpdateTransfer
 * that calls back into OnTransferProgress, OnTransferFormatting and OnTransferFinish. Finishing
 * does not clear the listener or the transfer, so Stop must be called before Start can succeed
 * again. BridgeUpdateException carries the result code that a failing transfer step reports.
 */
using System;
using System.Diagnostics;

namespace JaldaLin;

public class BridgeUpdateException : Exception
{
    public readonly BridgeUpdateResult Result;

    public BridgeUpdateException(BridgeUpdateResult result)
    {
        Result = result;
    }
}

public class BridgeUpdater
{
    private const string TAG = "BridgeUpdate/BridgeUpdater";

    private static BridgeUpdater _current;
    private BridgeUpdateTransfer? _transfer;
    private IBridgeUpdateListener? _listener;

    /// <summary>
    /// Created on first use and then shared by every caller.
    /// </summary>
    public static BridgeUpdater Current => _current ?? (_current = new BridgeUpdater());

    /// <summary>
    /// Stays true after the transfer finishes and turns false only after Stop.
    /// </summary>
    public bool IsWorking => _transfer != null;

    private BridgeUpdater()
    {
        Logger.Info(TAG);
    }

    public void Start(IBridgeUpdateListener listener, ProductFirmware firmware)
    {
        Logger.Info(TAG);

        // A second Start without a Stop in between throws, as does a null firmware.
        if ((_listener != null) || (_transfer != null) || (firmware == null))
        {
            Debugger.Break();
            throw new Exception($"{nameof(_listener)} != null || {nameof(_transfer)} != null || {nameof(firmware)} == null");
        }

        Logger.Info(TAG, "version:" + firmware.Version.VersionStringUser);

        _listener = listener;
        _transfer = new BridgeUpdateTransfer(this);
        _transfer.Start(firmware);
    }

    public void Stop()
    {
        _listener = null;
        // Only drops the references. A transfer that is still running is not cancelled, and once
        // the listener is null its later events reach nobody.
        _transfer = null;
    }

    public void Cancel()
    {
        Logger.Info(TAG);
        _transfer?.Cancel();
    }

    public void OnTransferProgress(int progress, int size, string info)
    {
        // Progress values of exactly 1 or 5 are dropped; all others go on to the listener.
        if ((progress == 1) || (progress == 5))
        {
            return;
        }

        OnProgress(progress, size, info);
    }

    public void OnTransferFormatting(int progress)
    {
        Logger.Info(TAG, $"{nameof(progress)}:{progress}");
        OnFormatting(progress);
    }

    public void OnTransferFinish(BridgeUpdateResult result)
    {
        Logger.Info(TAG, $"{nameof(result)}:{result}");
        OnFinish(result);
    }

    private void OnProgress(int progress, int size, string info)
    {
        _listener?.OnProgress(progress, size, info);
    }

    private void OnFormatting(int progress)
    {
        Logger.Info(TAG, $"{nameof(progress)}:{progress}");
        _listener?.OnFormatting(progress);
    }

    private void OnFinish(BridgeUpdateResult result)
    {
        Logger.Info(TAG, $"{nameof(result)}:{result}");
        _listener?.OnFinish(result);
    }

    public void DebugFlashFormat()
    {
        Logger.Info(TAG);
        _transfer?.DebugFlashFormat();
    }
}
