/*
 * Holds the install data of one release as two maps keyed by id: component install states and
 * language states. The object is filled either from a ProductRelease, by copying its language
 * states and creating one InstallState per referenced component, or from XML through Read. Write
 * emits one element with language children first, then component children.
 * RefreshLanguageSelection brings the language map in line with a current selection. ProductState
 * keeps a list of these objects, one per release.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Xml;
using InstallerBL.Application.Metadata.Catalogs.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Interfaces.Language;
using InstallerNetLib.Definitions;
using InstallerNetLib.Logging;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;

namespace InstallerBL.Application.Metadata.Catalogs.Bootstrap.InstallationState
{
  public class ProductReleaseState : InstallationStateBase
  {
    #region Fields
    private const string UniqueIdAttributeName = "uniqueID";
    private const string VersionAttributeName = "Version";
    /// <summary>
    /// Component install states keyed by component id. Read replaces this map wholesale.
    /// </summary>
    private Dictionary<string, InstallState> _states;
    private Dictionary<string, LanguageState> _languageStates;
    private readonly string _aObjectId;
    #endregion

    #region ctor
    public ProductReleaseState()
    {
      _aObjectId = Guid.NewGuid().ToString();
      _states = new Dictionary<string, InstallState>();
      _languageStates = new Dictionary<string, LanguageState>();
      WixLogger.Info($"{GetType().Name}::{MethodBase.GetCurrentMethod().Name}", "begin");
    }

    /// <summary>
    /// Languages are added before components. In both steps the first entry for a key wins and
    /// later duplicates are skipped.
    /// </summary>
    public ProductReleaseState(ProductRelease productRelease) : this()
    {
      UniqueId = productRelease.UniqueId;
      Version = productRelease.Version;
      AddLanguages(productRelease);
      AddComponents(productRelease.IUseCaseTree);
    }
    #endregion

    public string AObjectId => _aObjectId ?? "null";

    #region Properties
    public string UniqueId
    {
      get;
      set;
    }

    public string Version
    {
      get;
      set;
    }

    /// <summary>
    /// These lazy accessors recreate an empty map if the field is null, so Write, ToString and the
    /// lookups always enumerate a non-null map.
    /// </summary>
    private Dictionary<string, LanguageState> LanguageStates =>
      _languageStates ?? (_languageStates = new Dictionary<string, LanguageState>());

    private Dictionary<string, InstallState> States => _states ?? (_states = new Dictionary<string, InstallState>());
    public int Count => States.Count;
    #endregion

    #region Public functions
    /// <summary>
    /// Returns null when the id is absent, after a debug log entry. A null uniqueId makes
    /// Dictionary.TryGetValue throw ArgumentNullException.
    /// </summary>
    public InstallState FindElement(string uniqueId)
    {
      InstallState result;
      if (!States.TryGetValue(uniqueId, out result))
        WixLogger.Debug($"{GetType().Name}::{MethodBase.GetCurrentMethod().Name}", $"Component with id {uniqueId} not found!");
      return result;
    }

    public LanguageState FindLanguageElement(string uniqueId)
    {
      LanguageState result;
      if (!LanguageStates.TryGetValue(uniqueId, out result))
        WixLogger.Debug($"{GetType().Name}::{MethodBase.GetCurrentMethod().Name}", $"Language with id {uniqueId} not found!");
      return result;
    }

    /// <summary>
    /// Returns a new dictionary with the same entries, so callers can add or remove keys without
    /// changing this object's map.
    /// </summary>
    public Dictionary<string, LanguageState> FindAllLanguageElements()
    {
      Dictionary<string, LanguageState> result = new Dictionary<string, LanguageState>();
      foreach (KeyValuePair<string, LanguageState> languageState in LanguageStates)
      {
        result.Add(languageState.Key, languageState.Value);
      }

      return result;
    }
    #endregion

    #region Serializing and Deserializing
    /// <summary>
    /// Only the component map is reset. Language entries already present stay, and a parsed
    /// language is added only when its id is non-null and not yet a key. Children are matched by
    /// tag name, so their order does not matter and unknown tags are skipped. A missing attribute
    /// leaves UniqueId or Version null.
    /// </summary>
    public void Read(XmlNode element)
    {
      _states = new Dictionary<string, InstallState>();
      UniqueId = element.Attributes?[UniqueIdAttributeName]?.Value;
      Version = element.Attributes?[VersionAttributeName]?.Value;
      foreach (XmlNode XmlNode in element.ChildNodes)
      {
        if (XmlNode.Name == InstallerConstants.ProductStateLanguageStateTagname)
        {
          LanguageState languageState = new LanguageState();
          languageState.Read(XmlNode);
          if (languageState.UniqueId == null)
          {
            WixLogger.Debug($"{GetType().Name}::{MethodBase.GetCurrentMethod().Name}", "Language with id null found !?");
          }

          // Languages with a null id, logged above, are dropped here. Duplicate ids keep the first
          // occurrence.
          if (languageState.UniqueId != null && !_languageStates.ContainsKey(languageState.UniqueId))
            _languageStates.Add(languageState.UniqueId, languageState);
          continue;
        }

        if (XmlNode.Name != InstallerConstants.ProductStateInstallStateTagname)
          continue;
        InstallState installState = new InstallState();
        installState.Read(XmlNode);
        // Components with a null id are skipped, and duplicate ids keep the first occurrence.
        if (installState.UniqueId != null && !_states.ContainsKey(installState.UniqueId))
          _states.Add(installState.UniqueId, installState);
      }
    }

    /// <summary>
    /// Language children are written before component children, and Read accepts either order.
    /// </summary>
    public void Write(XmlTextWriter writer)
    {
      writer.WriteStartElement(InstallerConstants.ProductReleaseStateTagname);
      writer.WriteAttributeString(UniqueIdAttributeName, UniqueId);
      writer.WriteAttributeString(VersionAttributeName, Version);
      foreach (LanguageState languageState in LanguageStates.Values)
      {
        languageState.Write(writer);
      }

      foreach (InstallState installState in States.Values)
      {
        installState.Write(writer);
      }

      writer.WriteEndElement();
    }
    #endregion

    #region private
    private void AddLanguages(ProductRelease productRelease)
    {
      foreach (KeyValuePair<string, LanguageState> keyValuePair in productRelease.FindLanguageStateList())
      {
        if (keyValuePair.Key != null && !_languageStates.ContainsKey(keyValuePair.Key))
        {
          _languageStates.Add(keyValuePair.Key, keyValuePair.Value);
        }
      }
    }

    /// <summary>
    /// Each component reference gets a fresh InstallState. References that are null or lack
    /// UniqueIDRef are logged and skipped.
    /// </summary>
    private void AddComponents(IUseCaseTree useCaseTree)
    {
      foreach (ComponentRef componentRef in useCaseTree.FindAllComponentRefs())
      {
        if (componentRef?.UniqueIDRef != null)
        {
          if (!_states.ContainsKey(componentRef.UniqueIDRef))
          {
            InstallState installState = new InstallState(componentRef);
            _states.Add(installState.UniqueId, installState);
          }
        }
        else
        {
          WixLogger.Debug($"{GetType().Name}::{MethodBase.GetCurrentMethod().Name}", 
            "componentRef?.UniqueIDRef was null!");
        } 
      }
    }
    #endregion

    #region Language
    /// <summary>
    /// Adds or activates languages from the selection first, then drops every key the selection no
    /// longer resolves through GetLanguage.
    /// </summary>
    public void RefreshLanguageSelection(ILanguageSelection languageSelection)
    {
      AddNewLanguages(languageSelection);
      RemoveNotNeededLanguages(languageSelection);
    }

    private void AddNewLanguages(ILanguageSelection languageSelection)
    {
      if (LanguageStates != null && languageSelection != null)
      {
        List<ILanguage> languageItems = languageSelection.GetLanguages();
        if (languageItems != null)
        {
          foreach (ILanguage currentLanguage in languageItems)
          {
            // Keys are the decimal LCID text; for example, Lcid 1033 becomes "1033".
            // RemoveNotNeededLanguages looks up languages by this same string.
            string lcid = currentLanguage.Lcid.ToString();
            if (!LanguageStates.ContainsKey(lcid))
            {
              LanguageStates.Add(lcid, new LanguageState(lcid, currentLanguage.Selected));
            }
            else if (!LanguageStates[lcid].IsActive && currentLanguage.Selected)
            {
              // Existing entries are only switched on. An inactive "1031" becomes active when
              // selected, but an active entry is left active here even if it is deselected.
              LanguageStates[lcid].IsActive = true;
            }
          }
        }
      }
    }

    private void RemoveNotNeededLanguages(ILanguageSelection languageSelection)
    {
      if (LanguageStates != null && languageSelection != null)
      {
        // Keys are collected first because removing from a Dictionary while enumerating it throws
        // InvalidOperationException.
        List<string> removeKeyList = new List<string>();
        foreach (KeyValuePair<string, LanguageState> kvp in LanguageStates)
        {
          string lcid = kvp.Key;
          if (languageSelection.GetLanguage(lcid) == null)
          {
            removeKeyList.Add(lcid);
          }
        }

        foreach (string removeKey in removeKeyList)
        {
          LanguageStates.Remove(removeKey);
        }
      }
    }
    #endregion

    #region Implementing System.Object Class
    /// <summary>
    /// Builds debug text: an id line, then every language and install state appended without
    /// separators.
    /// </summary>
    public override string ToString()
    {
      StringBuilder result = new StringBuilder();
      result.AppendLine($"ProductReleaseState: AObjectId = {AObjectId} ");
      foreach (LanguageState languageState in LanguageStates.Values)
      {
        result.Append(languageState != null
          ? $"{languageState}"
          : "LanguageState = null");
      }
      foreach (InstallState installState in States.Values)
      {
        result.Append(installState != null
          ? $"{installState}"
          : "installState = null");
      }

      return result.ToString();
    }
    #endregion
  }
}
