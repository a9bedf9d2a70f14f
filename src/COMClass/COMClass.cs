using System;
using System.Reflection;

namespace COMClass
{
	/// <summary>
	///   A base class for COMClasses.
	///   The thisD class repesents any class that uses late-binding.
	/// </summary>
	public class COMBase {
    /// <summary>
    /// The member type is target.GetType(), so every call is dispatched late through the target's
    /// own type.
    /// </summary>
    public COMBase(object target) 
    {
      m_Target = target;
      m_Type = target.GetType();
    }
    protected object getProperty(String name)
    {
      return getProperty(name, null);
    }
    protected object getProperty(String name, Object[] args)
    {
      return m_Type.InvokeMember(
        name,
        System.Reflection.BindingFlags.GetProperty,
        null,
        m_Target,
        args);
    }
    /// <summary>
    /// Wraps the value in a one-element array because InvokeMember takes the new property value as
    /// its only argument.
    /// </summary>
    protected void setProperty(String name, object value)
    {
      object[] args = new object[1];
      args[0] = value;

      m_Type.InvokeMember(
        name,
        System.Reflection.BindingFlags.SetProperty,
        null,
        m_Target,
        args);
    }
    protected object callFunction(String name, Object[] args)
    {
      return
        m_Type.InvokeMember(
          name,
          System.Reflection.BindingFlags.InvokeMethod,
          null,
          m_Target,
          args);
    }
    /// <summary>
    /// Each call goes by name through InvokeMember, so a misspelled member name fails only at run
    /// time, with an exception.
    /// </summary>
    public const string GUID_MSHTML = "78c18a10-c00e-3c09-b000-411c38900c2c";
		private object m_Target;
    private Type m_Type;
  }

  public class THTMLElement2 : COMBase {
    public THTMLElement2(object target) : base(target)
    {
    }
    public object getElementsByTagName(string v)
    {
      object[] args = { v };
      return callFunction("getElementsByTagName", args);
    }
  }
}
