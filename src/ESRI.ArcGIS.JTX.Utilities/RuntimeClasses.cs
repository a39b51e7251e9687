/*
 * Wraps reflection so callers can load a type by name from an assembly and call one of its public
 * static methods by name, wrapping any failure in a formatted error.
 */
using System;
using System.Reflection;
using ESRI.ArcGIS.JTX.CommonUtilities.Properties;


namespace ESRI.ArcGIS.JTX.Utilities
{
  public class RuntimeAssembly
  {
	  private readonly Assembly m_assm;

    public RuntimeAssembly(Assembly assm)
    {
      m_assm = assm;
    }

    public RuntimeType GetRuntimeType(string className)
    {
      // Lookup ignores case and throws rather than returning null when the class isn't found.
      return new RuntimeType(m_assm.GetType(className, true, true));
    }

    public Type GetType(string className)
    {
      return m_assm.GetType(className, true, true);
    }
  }

  public class RuntimeType
  {
	  private readonly Type m_type;

    public RuntimeType(Type type)
    {
      m_type = type;
    }

    public object CallMethod(string methodName, params object[] args)
    {
      try
      {
        // Static call with a null target; a missing method or any thrown exception is rewrapped
        // below.
        return m_type.GetMethod(methodName).Invoke(null, args);
      }
      catch (Exception e)
      {
        throw new Exception(string.Format(Resources.InvalidMethodName, methodName), e);
      }
    }    
  }
}
