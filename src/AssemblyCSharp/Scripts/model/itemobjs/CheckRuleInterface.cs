/*
 * Declares a factory signature that builds a SysActivityGood from LitJson data.
 */
using LitJson;

namespace AssemblyCSharp.Scripts.model.itemobjs
{
public delegate  SysActivityGood CreateActivityGood(JsonData data);
}
