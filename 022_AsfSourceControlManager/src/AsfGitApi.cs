using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Asf.SourceControlManager
{
    public enum EFetchState
    {
        None,
        Succeeded,
        Failed,
        Aborted,
    }
}

namespace Asf.SourceControlManager.BaseClasses
{
    /// <summary>
    /// errorMessage is set only with Failed.
    /// </summary>
    public delegate void FetchStatus(EFetchState fetchState, string errorMessage = null);
    /// <summary>
    /// The fetch passes only the reference name, so shouldBeOverWritten is always false from here.
    /// </summary>
    public delegate int UpdateReferenceNameHandler(string referenceName, bool shouldBeOverWritten = false);
    public delegate int TransferProgressHandler(TransferProgress progress);
    /// <summary>
    /// Git operations behind a single repository path; the fetch outcome arrives only through
    /// EventFetchStatus.
    /// </summary>
    public interface IAsfGitApi : IDisposable
    {
        string RepositoryPath { get; set; }
        /// <summary>
        /// Returns all local tags that are sorted in lowest to highest updated tag order.
        /// Note:In local tag there will be no remote tags that are not fetched
        /// </summary>
        ICollection<AsfTag> Tags { get; }

        /// <summary>
        /// This is to provide the remote repo tag details
        /// fetch or update need to be called before retriving this Property
        /// </summary>
        ICollection<AsfTag> RemoteTags { get; }

        /// <summary>
        /// Origin's URL, or empty when it cannot be read.
        /// </summary>
        string RemoteUrl { get; }

        /// <summary>
        /// To Verify if the given path is a bare repository
        /// </summary>
        bool IsBareRepository { get; }

        /// <summary>
        /// Returns content stream from given tag and relativePathOfFile
        /// </summary>
        /// <param name="asfTag"></param>
        /// <param name="relativePathOfFile"></param>
        /// <returns></returns>
        Stream GetFileStream(AsfTag asfTag, string relativePathOfFile);

        /// <summary>
        /// Starts category fetch in other thread (Asynchronus command)
        /// Wait for the complete event
        /// </summary>
        void Fetch();


        /// <summary>
        /// This will abort the background process.
        /// Make sure Git operation is terminated 
        /// But those files are the one which are downloaded
        /// </summary>
        void Abort();

        event UpdateReferenceNameHandler EventUpdateReferenceNameHandler;

        event TransferProgressHandler EventTransferProgressHandler;

        /// <summary>
        /// Raised once per fetch with Succeeded or Failed, and again with Aborted whenever Abort is
        /// called.
        /// </summary>
        event FetchStatus EventFetchStatus;
    }
}
