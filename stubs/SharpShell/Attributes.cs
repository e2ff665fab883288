// Stand-in for SharpShell's registration attributes, which the registry does not serve.
using System;

namespace SharpShell.Attributes
{
    /// <summary>
    /// The kinds of shell items that a server is registered for.
    /// </summary>
    public enum AssociationType
    {
        AllFiles,
        Directory
    }

    /// <summary>
    /// Names the shell items that Explorer asks a server about.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class COMServerAssociationAttribute : Attribute
    {
        public COMServerAssociationAttribute(AssociationType associationType)
        {
        }
    }
}
