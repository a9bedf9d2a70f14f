/*
 * Keeps an ordered list of groups that share one parent key, and stores them in the registry under
 * a Groups subkey as a Count value plus one subkey per group. Each subkey is named Group_ with
 * four lowercase hex digits, so index 10 becomes Group_000a. Loading appends to whatever the list
 * already holds, while saving first wipes the Groups subtree and rewrites it. Lookups ask each
 * group in list order and return the first non-null answer.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;

using System.Reflection;

namespace RakutenWatcher
{
  [Obfuscation(StripAfterObfuscation = false)]
  public class RwGroups
  {
    [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
    private List<Group> groups = new List<Group>();
    [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
    private string parentKey;

    public Group this[int index]
    {
      get { return groups[index]; }
    }

    public int Length
    {
      get { return groups.Count; }
    }

    /// <summary>
    /// Setting the key also pushes it to every group already held; groups added later get it in Add.
    /// </summary>
    public string ParentKey
    {
      get { return parentKey; }
      set
      {
        parentKey = value;
        for (int i = 0; i < Length; i++)
        {
          this[i].ParentKey = value;
        }
      }
    }

    [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
    public void LoadFromRegistry(RegistryKey key)
    {
      RegistryKey groupsKey = key.OpenSubKey("Groups", false);
      // Count defaults to 0, so an empty Groups key loads nothing, and so does a missing one.
      if (groupsKey == null)
      {
        return;
      }
      // The cast unboxes, so Count must be stored as a DWORD, which is what SaveToRegistry writes
      // from an int; any other stored type throws InvalidCastException.
      int count = (int)groupsKey.GetValue("Count", 0);
      for (int i = 0; i < count; i++)
      {
        string text = string.Format("Group_{0:x4}", i);
        RegistryKey groupKey = groupsKey.OpenSubKey(text, false);
        Group group = new Group();
        // LoadSettings runs with the parent key already set; Add then assigns the same key again.
        group.ParentKey = this.ParentKey;
        group.LoadSettings(groupKey);
        Add(group);
      }
    }

    [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
    public void SaveToRegistry(RegistryKey key)
    {
      try
      {
        // Removing the whole subtree first stops stale Group_ subkeys from surviving when fewer
        // groups are saved than before, such as six then four; the exception raised when the
        // subtree does not exist yet is swallowed.
        key.DeleteSubKeyTree("Groups");
      }
      catch (Exception)
      {
      }
      RegistryKey groupsKey = key.CreateSubKey("Groups");
      groupsKey.SetValue("Count", Length);
      for (int i = 0; i < Length; i++)
      {
        string text = string.Format("Group_{0:x4}", i);
        RegistryKey groupKey = groupsKey.CreateSubKey(text);
        this[i].SaveSettings(groupKey);
      }
    }

    [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
    public void Add(Group group)
    {
      // Overwrites any parent key the group already carried with this collection's key.
      group.ParentKey = parentKey;
      groups.Add(group);
    }

    [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
    public void Remove(Group group)
    {
      // List.Remove drops only the first equal entry and does nothing when the group is absent.
      groups.Remove(group);
    }

    [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
    public void Clear()
    {
      groups.Clear();
    }

    [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
    public Group FindGroup(object obj)
    {
      Group result = null;
      for (int i = 0; i < Length; i++)
      {
        result = this[i].FindGroup(obj);
        if (result != null)
        {
          return result;
        }
      }
      return null;
    }

    [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
    public Item FindItem(object obj)
    {
      Item result = null;
      for (int i = 0; i < Length; i++)
      {
        result = this[i].FindItem(obj);
        if (result != null)
        {
          return result;
        }
      }
      return null;
    }
  }
}
