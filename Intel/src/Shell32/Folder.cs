/*
 * Declares Shell32's Folder and FolderItem COM interfaces as managed types, so that a folder's
 * title, the lookup of an item by name, and an item's name, path and link details can be read from
 * the shell. Through ComImport, Guid and TypeIdentifier, the runtime treats each interface as the
 * COM interface with that identifier. That also makes it equivalent to any other declaration
 * carrying the same Guid. Strings cross the boundary as BSTRs, and the InternalCall members have
 * no managed bodies; calls go to the underlying COM object.
 */
namespace Shell32
{
    /// <summary>
    /// The Folder Interface.
    /// </summary>
    [global::System.Runtime.InteropServices.Guid("BBCBDE60-C3FF-11CE-8350-444553540000")]
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.TypeIdentifier]
    [global::System.Reflection.DefaultMember("Title")]
    public interface Folder
    {
        /// <summary>
        /// Dispatch id 0 makes Title the default member, which matches the DefaultMember attribute
        /// on the interface.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(0)]
        string Title
        {
            [global::System.Runtime.InteropServices.DispId(0)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The name is passed in only, as a BSTR, and the result is marshaled back as a COM
        /// interface pointer wrapped as FolderItem.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.InteropServices.DispId(1610743813)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        FolderItem ParseName([global::System.Runtime.InteropServices.In()][global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bName);
    }

    /// <summary>
    /// The FolderItem Interface.
    /// </summary>
    [global::System.Runtime.InteropServices.Guid("FAC32C80-CBE4-11CE-8350-444553540000")]
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.TypeIdentifier]
    [global::System.Reflection.DefaultMember("Name")]
    public interface FolderItem
    {
        /// <summary>
        /// Name is the default member through dispatch id 0 and, unlike Path, can also be set.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(0)]
        string Name
        {
            [global::System.Runtime.InteropServices.DispId(0)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // The new name is sent one way into the COM object as a BSTR.
            [param: global::System.Runtime.InteropServices.In()]
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            [global::System.Runtime.InteropServices.DispId(0)]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// Path is read-only here and is returned as a BSTR converted to a managed string.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(1610743812)]
        string Path
        {
            [global::System.Runtime.InteropServices.DispId(1610743812)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Only a getter is declared, so whether an item is a link can be read but not changed
        /// through this interface.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(1610743815)]
        bool IsLink
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispId(1610743815)]
            get;
        }

        /// <summary>
        /// The link comes back as a late-bound IDispatch object typed as object, so callers have to
        /// cast it or use late binding to reach its members.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(1610743813)]
        object GetLink
        {
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            [global::System.Runtime.InteropServices.DispId(1610743813)]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}
