/*
 * Carries the settings for starting a child process and moves them across a process boundary
 * through custom serialization. Each setting is a plain field behind a property. CopyTo writes the
 * settings onto a ProcessStartInfo. The serialization constructor and GetObjectData must agree on
 * the short keys "a" to "l". Keys, not write order, pair each value with its field. AttachDebugger
 * has no key, so a deserialized copy always has it false.
 */
namespace WebSupergoo.TaskGarden
{
  using System;
  using System.Diagnostics;
  using System.Runtime.Serialization;
  using System.Runtime.Serialization.Formatters.Binary;
  using System.Runtime.Versioning;
  using System.Security;
  using System.Text;
  using WebSupergoo.TaskGarden.Core;

  [Serializable()]
  sealed class InstanceStartInfo : ISerializable
  {
    public InstanceStartInfo()
    {
    }
    /// <summary>
    /// Runtime serialization constructor. Each key must match the one GetObjectData wrote, and a
    /// missing key makes the Get call throw. StartMethod, RunIn and LoadingStrategy are read back
    /// as Int32 and cast to their enums.
    /// </summary>
    InstanceStartInfo(SerializationInfo info, StreamingContext context)
    {
      _userName = info.GetString("a");
      _password = info.GetString("b");
      _domain = info.GetString("c");
      _workingDirectory = info.GetString("d");
      _startMethod = (StartMethod)info.GetInt32("e");
      _loadUserProfile = info.GetBoolean("f");
      _killOnParentExit = info.GetBoolean("g");
      _crashOnStart = info.GetBoolean("h");
      _deleteContainingFolderOnExit = info.GetBoolean("i");
      _runIn = (RunIn)info.GetInt32("j");
      _loadingStrategy = (LoadingStrategy)info.GetInt32("k");
      _debugMode = info.GetBoolean("l");
    }

    string _userName;
    /// <summary>
    /// Held as a plain string and only turned into a SecureString inside CopyTo.
    /// </summary>
    string _password;

    public string UserName
    {
      get { return _userName; }
      set { _userName = value; }
    }

    public string Password
    {
      get { return _password; }
      set { _password = value; }
    }

    string _domain;

    public string Domain
    {
      get { return _domain; }
      set { _domain = value; }
    }

    RunIn _runIn;

    public RunIn RunIn
    {
      get { return _runIn; }
      set { _runIn = value; }
    }
    string _workingDirectory;

    internal string WorkingDirectory
    {
      get { return _workingDirectory; }
      set { _workingDirectory = value; }
    }
    bool _loadUserProfile;

    internal bool LoadUserProfile
    {
      get { return _loadUserProfile; }
      set { _loadUserProfile = value; }
    }
    StartMethod _startMethod;

    internal StartMethod StartMethod
    {
      get { return _startMethod; }
      set { _startMethod = value; }
    }
    bool _killOnParentExit;

    public bool KillOnParentExit
    {
      get { return _killOnParentExit; }
      set { _killOnParentExit = value; }
    }
    bool _attachDebugger;

    internal bool AttachDebugger
    {
      get { return _attachDebugger; }
      set { _attachDebugger = value; }
    }
    bool _crashOnStart;

    internal bool CrashOnStart
    {
      get { return _crashOnStart; }
      set { _crashOnStart = value; }
    }

    LoadingStrategy _loadingStrategy;

    internal LoadingStrategy LoadingStrategy
    {
      get { return _loadingStrategy; }
      set { _loadingStrategy = value; }
    }

    bool _debugMode;

    internal bool DebugMode
    {
      get { return _debugMode; }
      set { _debugMode = value; }
    }

    bool _deleteContainingFolderOnExit;

    internal bool DeleteContainingFolderOnExit
    {
      get { return _deleteContainingFolderOnExit; }
      set { _deleteContainingFolderOnExit = value; }
    }

    /// <summary>
    /// Fills only the fields this type controls. The file name and arguments must be set on
    /// startInfo by the caller.
    /// </summary>
    internal void CopyTo(ProcessStartInfo startInfo)
    {
      // Account settings are copied only for RunAs. For any other start method, whatever
      // credentials startInfo already holds are left as they are.
      if (_startMethod == StartMethod.RunAs)
      {
        startInfo.UserName = UserName;
        if (Password != null)
        {
          // ProcessStartInfo takes the password as a SecureString, so it is rebuilt one character
          // at a time. For example, "ab" becomes two AppendChar calls.
          startInfo.Password = new SecureString();
          foreach (char ch in Password)
            startInfo.Password.AppendChar(ch);
        }
        else
        {
          // Clears any password already on startInfo, so a null Password never leaves an earlier
          // value in place.
          startInfo.Password = null;
        }
        startInfo.Domain = Domain;
        startInfo.LoadUserProfile = LoadUserProfile;
      }
      // Copied for every start method, including a null value.
      startInfo.WorkingDirectory = WorkingDirectory;
    }

    #region ISerializable Members

    /// <summary>
    /// Writes one entry per serialized field. Adding a field needs a new key here and a matching
    /// read in the serialization constructor.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("a", this._userName);
      info.AddValue("b", this._password);
      info.AddValue("c", this._domain);
      info.AddValue("d", this._workingDirectory);
      info.AddValue("e", (int)this._startMethod);
      info.AddValue("f", this._loadUserProfile);
      info.AddValue("g", this._killOnParentExit);
      info.AddValue("i", this._deleteContainingFolderOnExit);
      info.AddValue("h", this._crashOnStart);
      info.AddValue("j", this._runIn);
      info.AddValue("k", this._loadingStrategy);
      info.AddValue("l", this._debugMode);
    }

    #endregion
  }
}
