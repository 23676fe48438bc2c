/*
 * Manages the set of libraries, looked up by path, and server libraries looked up by endpoint
 * name. It can add, remove, load or create libraries and answer path queries about existence,
 * version compatibility, database version and Glycerine format.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using LFWrapper;

namespace Alsarel.UI.Models {
    public interface ILibraryManager : INotifyPropertyChanged {
        // Library manager properties 
        string Id { get; }
        int LibraryCount { get; }
        IObservableNativeCollection<ILibrary> Libraries { get; }
        IEnumerator<ILibrary> GetLibrariesEnumerator();
        ILibrary GetLibrary(string path);
        
        IServerLibrary GetServerLibrary(string endpointName);

        // Library manager methods
        void AddLibrary(ILibrary item);
        /// <summary>
        /// Removal takes a path, while AddLibrary takes a library object.
        /// </summary>
        bool RemoveLibrary(string path);
        ILibrary LoadExistingLibrary(string path);
        ILibrary CreateNewLibrary(string path);
        /// <summary>
        /// Returns an IOperationStatus for the migration, through which callers can follow
        /// progress, errors and cancellation.
        /// </summary>
        IOperationStatus MigrateGlycerineDataToLibrary(ILibrary destinationLibrary, string glycerineLibraryPath);

        bool LibraryExists(string libraryPath);
        NGVersionCompatibility GetVersionState(string libraryPath);
        int GetDatabaseVersion(string libraryPath);
        bool IsGlycerineLibrary(string libraryPath);

        /// <summary>
        /// Lists endpoint names accepted by GetServerLibrary.
        /// </summary>
        IList<string> ServerEndpointList { get; }
    }
}
