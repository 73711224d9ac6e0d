/*
 * Wraps a data recorder configuration that lives behind a callback interface and exposes its
 * identity, label, flags and modes as properties that raise PropertyChanged. Sampling, trigger and
 * channel child proxies are subscribed so that their own change events come out as PropertyChanged
 * for "Sampling", "Trigger" or "Channels". A parameter dictionary and a connection manager are
 * stored here and handed down to every channel and to the trigger. Until InitCallbackInterface
 * succeeds, getters return empty, false or Undefined, and setters store nothing.
 */
#region Using Directives

using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CommonNetLib.InteropFramework.Interfaces;
using System;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Channels;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Interfaces;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Sampling;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Triggers;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.DataRecorderManager.Definitions;
using CommonNetLib.Annotations;

#endregion

namespace CommonNetLib.ManagedProxy.DataRecorderManager.Configuration
{
  public class DataRecorderConfigurationProxy : IInteropCallbackInit, INotifyPropertyChanged
  {
    #region fields

    /// <summary>
    /// Null until InitCallbackInterface accepts a callback; every callback-backed property reads
    /// and writes through it.
    /// </summary>
    private IDataRecorderConfigurationProxyCallback _proxyCallback;
    /// <summary>
    /// Kept only locally and never passed to the callback.
    /// </summary>
    private bool _selected;
    private ParameterViewConnectionManagerProxy _connectionManager;
    private ParameterDictionaryProxy _parameterDictionary;
    /// <summary>
    /// Filled by AddChannel; the list is exposed as is by Channels.
    /// </summary>
    private readonly List<DataRecorderChannelProxy> _channelProxies 
      = new List<DataRecorderChannelProxy>();

    private DataRecorderSamplingProxy _samplingProxy 
      = new DataRecorderSamplingProxy();
    private DataRecorderTriggerProxy _triggerProxy
      = new DataRecorderTriggerProxy();

    #endregion
    
    /// <summary>
    /// Subscribes to the default sampling and trigger proxies so that their changes reach this
    /// object's listeners from the start.
    /// </summary>
    public DataRecorderConfigurationProxy()
    {
      _samplingProxy.Changed += OnSamplingChanged;
      _triggerProxy.PropertyChanged += OnTriggerPropertyChanged;
    }

    #region  interoperation Interface

    /// <summary>
    /// A callback that does not implement IDataRecorderConfigurationProxyCallback gives false and
    /// leaves any earlier callback in place.
    /// </summary>
    public bool InitCallbackInterface(IInteropCallback callback)
    {
      var succeeded = false;

      var proxyCallback = callback as IDataRecorderConfigurationProxyCallback;
      if (proxyCallback != null)
      {
        _proxyCallback = proxyCallback;
        succeeded = true;
      }

      return succeeded;
    }

    /// <summary>
    /// Afterwards the callback-backed properties fall back to their empty or Undefined defaults.
    /// </summary>
    public void ResetCallbackInterface()
    {
      _proxyCallback = null;
    }

    public IInteropCallback GetCallbackInterface()
    {
      return _proxyCallback as IInteropCallback;
    }

    #endregion

    #region  get/set  Properties 

    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged(string propertyName)
    {
      var handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }


    public string UniqueId
    {
      get
      {
        return _proxyCallback != null ? _proxyCallback.GetUniqueId() : string.Empty;
      }
      set
      {
        // Compares against the getter, so with no callback a value of "A" differs from the empty
        // string and raises the notification even though nothing is stored, and the next read is
        // still empty.
        if (UniqueId != value)
        {
          if (_proxyCallback != null)
          {
            _proxyCallback.SetUniqueId(value);
          }
          OnPropertyChanged("UniqueId");
        }
      }
    }

    public string Label
    {
      get
      {
        return _proxyCallback != null ? _proxyCallback.GetLabel() : string.Empty;
      }
      set
      {
        if (Label != value)
        {
          if (_proxyCallback != null)
          {
            _proxyCallback.SetLabel(value);
          }
          OnPropertyChanged("Label");
        }
      }
    }

    public bool Predefined
    {
      get
      {
        // The short-circuit keeps IsPredefined from being called when no callback is set.
        var rval = (_proxyCallback != null) && (_proxyCallback.IsPredefined());
        return rval;
      }
    }

    public bool Internal
    {
      get
      {
        var rval = (_proxyCallback != null) && (_proxyCallback.IsInternal());
        return rval;
      }
    }

    public bool Selected
    {
      get
      {
        return _selected;
      }
      set
      {
        // Unlike the other setters, this one raises the notification even when the value has not
        // changed.
        _selected = value;
        OnPropertyChanged("Selected");
      }
    }

    public DataRecorderAcquisitionMode AcquisitionMode
    {
      get
      {
        var mode = DataRecorderAcquisitionMode.Undefined;
        if (_proxyCallback != null)
        {
          // The callback returns an int, and a value that matches no enum member passes through
          // the cast unchanged.
          mode = (DataRecorderAcquisitionMode)_proxyCallback.GetAcquisitionMode();
        }
        return mode;
      }
      set
      {
        if (AcquisitionMode != value)
        {
          if (_proxyCallback != null)
          {
            _proxyCallback.SetAcquisitionMode((int)value);
          }
          OnPropertyChanged("AcquisitionMode");
        }
      }
    }
    
    public ChannelParameterSelectionMode ChannelParameterSelectionMode
    {
      get
      {
        var mode = ChannelParameterSelectionMode.Undefined;
        if (_proxyCallback != null)
        {
          mode = (ChannelParameterSelectionMode) _proxyCallback.GetChannelParameterSelectionMode();
        }
        return mode;
      }
      set
      {
        if (ChannelParameterSelectionMode != value)
        {
          if (_proxyCallback != null)
          {
            _proxyCallback.SetChannelParameterSelectionMode((int) value);
          }
          OnPropertyChanged("ChannelParameterSelectionMode");
        }
      }
    }

    public DataRecorderSamplingProxy Sampling
    {
      get { return _samplingProxy; }
      // Only the newly assigned proxy is subscribed, and the assignment itself raises no
      // notification.
      set
      {
        _samplingProxy = value;
        if (_samplingProxy != null)
        {
          _samplingProxy.Changed += OnSamplingChanged;
        }
      }
    }

    public DataRecorderTriggerProxy Trigger
    {
      get { return _triggerProxy; }
      set
      {
        // The new trigger receives whatever dictionary and connection manager are current, which
        // are null if neither Init method has run yet.
        _triggerProxy = value;
        if (_triggerProxy != null)
        {
          _triggerProxy.InitParameterDictionary(_parameterDictionary);
          _triggerProxy.InitConnectionManager(_connectionManager);
          _triggerProxy.PropertyChanged += OnTriggerPropertyChanged;
        }
      }
    }

    public List<DataRecorderChannelProxy> Channels
    {
      get { return _channelProxies; }
    }

    public bool Connected
    {
      // True only when a dictionary is set and holds at least one entry.
      get { return ((_parameterDictionary != null) && (_parameterDictionary.ParameterEntryItems.Any())); }
    }

    #endregion

    #region Event handlers

    private void OnSamplingChanged(object sender, EventArgs eventArgs)
    {
      OnPropertyChanged("Sampling");
    }

    private void OnTriggerPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
      OnPropertyChanged("Trigger");
    }

    private void OnChannelPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
      OnPropertyChanged("Channels");
    }

    #endregion

    #region methods

    /// <summary>
    /// A null manager gives false and leaves the stored manager and the children untouched.
    /// </summary>
    public bool InitConnectionManager(ParameterViewConnectionManagerProxy connectionManager)
    {
      var successful = false;

      if (connectionManager != null)
      {
        // Stored before the children are updated so that channels added later by AddChannel also
        // receive it.
        _connectionManager = connectionManager;

        foreach (var channel in Channels)
        {
          channel.InitConnectionManager(_connectionManager);
        }
        // Checked because the Trigger setter accepts null.
        if (Trigger != null)
        {
          Trigger.InitConnectionManager(_connectionManager);
        }

        successful = true;
      }
      return successful;
    }

    public bool InitParameterDictionary(ParameterDictionaryProxy parameterDictionary)
    {
      var succeeded = false;

      // As with the connection manager, null is rejected and nothing changes.
      if (parameterDictionary != null)
      {
        _parameterDictionary = parameterDictionary;

        foreach (var channel in Channels)
        {
          channel.InitParameterDictionary(_parameterDictionary);
        }
        if (Trigger != null)
        {
          Trigger.InitParameterDictionary(_parameterDictionary);
        }
        
        succeeded = true;
      }

      return succeeded;
    }

    public void AddChannel(DataRecorderChannelProxy channel)
    {
      // Null channels are skipped without an error.
      if (channel != null)
      {
        // Receives the dictionary and connection manager current at the time of adding; a later
        // InitParameterDictionary relinks every channel already in the list.
        channel.InitParameterDictionary(_parameterDictionary);
        channel.InitConnectionManager(_connectionManager);
        _channelProxies.Add(channel);
        // Adding a channel raises no notification itself; only later property changes on the
        // channel raise "Channels".
        channel.PropertyChanged += OnChannelPropertyChanged;
      }
    }

    /// <summary>
    /// Copies acquisition mode, sampling, trigger and channel contents, but not UniqueId, Label or
    /// ChannelParameterSelectionMode.
    /// </summary>
    public void CopyFrom(DataRecorderConfigurationProxy source)
    {
      if (source != null)
      {
        // Goes through the setter, so a differing mode also raises "AcquisitionMode".
        AcquisitionMode = source.AcquisitionMode;
        Sampling.CopyFrom(source.Sampling);
        Trigger.CopyFrom(source.Trigger);
        // Channels are paired by index only when the counts match. With 3 and 3, channel i copies
        // source channel i. With 3 and 2, no channel is copied, while mode, sampling and trigger
        // still are.
        if (Channels.Count == source.Channels.Count)
        {
          var idx = 0;
          foreach (var channel in Channels)
          {
            channel.CopyFrom(source.Channels[idx]);
            ++idx;
          }
        }
      }
    }


    #endregion
  }
}
