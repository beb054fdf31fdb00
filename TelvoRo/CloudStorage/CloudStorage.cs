/*
 * Wraps native storage objects, held through a raw pointer, in managed classes. Object keeps that
 * pointer in m_pObject, and FileSystemObject, Folder and File each cast the same pointer to their
 * own native type. Dispose() calls Dispose(true), which runs gdt() and then stops finalization.
 * Folder's list properties get their results by calling the name-lookup methods with null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;

namespace TelvoRo.CloudStorage
{
    public partial class Object : IDisposable
    {
        /// <summary>
        /// Pointer shared by every derived wrapper; each accessor casts this one field, so it must
        /// point at a native object of the matching kind.
        /// </summary>
        unsafe protected BrataNex.Storage.Object* m_pObject;

        public enum ObjectType
        {
            Folder, File, Other
        }

        private void Destroy()
        {
            gdt();
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches call gdt(), so cleanup is the same whatever the disposing flag is.
            if (disposing)
            {
                gdt();
            }
            else
            {
                gdt();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Runs after cleanup so the garbage collector skips finalizing this instance.
            GC.SuppressFinalize(this);
        }
    }

    public class FileSystemObject : Object
    {
        /// <summary>
        /// The pointer is stored upcast as the base native type and recovered later by
        /// GetFileSystemObject's cast.
        /// </summary>
        unsafe public FileSystemObject(BrataNex.Storage.FileSystemObject* pObject) 
            : base((BrataNex.Storage.Object*)pObject)
        {
            
        }


        unsafe public BrataNex.Storage.FileSystemObject* GetFileSystemObject()
        {
            return ((BrataNex.Storage.FileSystemObject*)this.m_pObject);
        }
    }

    public partial class Folder : FileSystemObject
    {
        public List<Object> Objects
        {
            get
            {
                // Each read makes a fresh call with a null name.
                return GetObjectsByName(null);
            }
        }

        /// <summary>
        /// Gets list contains child folders of this folder
        /// </summary>
        public List<Folder> Folders
        {
            get { return GetFoldersByName(null); }
        }

        public List<File> Files
        {
            get { return GetFilesByName(null); }
        }

        unsafe public BrataNex.Storage.Folder* GetFolder()
        {
            return (BrataNex.Storage.Folder*)this.m_pObject;
        }
    }

    public class File : FileSystemObject
    {

        /// <summary>
        /// Unchecked cast, valid only when m_pObject refers to a native File.
        /// </summary>
        unsafe public BrataNex.Storage.File* GetFile()
        {
            return (BrataNex.Storage.File*)this.m_pObject;
        }

    }

    public class ProviderFactory
    {
        public ProviderFactory()
        {
        }
    }
}
