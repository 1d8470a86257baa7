/*
 * Keeps one process-wide registry of Git repositories, reached through the lazily created
 * Instance, and looks entries up by RepositoryPath using exact string equality. The path-based Add
 * skips a path that is already registered. The object overload and AddRange append without any
 * check, so duplicates can enter only through those two.
 */
namespace Asf.SourceControlManager
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BaseClasses;

    public class AsfGitRepositoryManager
    {
        #region Private members

        private static AsfGitRepositoryManager _manager;
        private readonly List<AsfGitRepository> _repositories = new List<AsfGitRepository>();

        #endregion Private members

        #region Public properties

        public static AsfGitRepositoryManager Instance
        {
            get
            {
                // Creates the instance on the first read and returns that same one afterwards.
                return _manager ?? (_manager = new AsfGitRepositoryManager());
            }
        }

        #endregion Public properties

        #region Public methods

        public void Add(AsfGitRepository asfGitRepository)
        {
            _repositories.Add(asfGitRepository);
        }

        /// <summary>
        /// For example, calling this twice with the same repoPath creates one AsfGitRepository,
        /// because the second call returns at the existence check.
        /// </summary>
        public void Add(string repoPath, string shortName = "", string contentId = "",  string distributionDir = "" )
        {
            if (_repositories.Any(repo => repo.RepositoryPath == repoPath))
            {
                return;
            }
            Add(new AsfGitRepository(repoPath, shortName, contentId, distributionDir));
        }

        public void AddRange(List<AsfGitRepository> asfGitRepositories)
        {
            _repositories.AddRange(asfGitRepositories);
        }

        public IEnumerable<AsfGitRepository> GetAllRepositories()
        {
            // Returns the live list, so callers see later additions and clears.
            return _repositories;
        }

        public AsfGitRepository GetRepo(string repoPath)
        {
            // Returns null when no entry matches; with duplicate paths the entry added first wins.
            return _repositories.Where(repo => repo.RepositoryPath == repoPath).FirstOrDefault();
        }

        public bool Contains(string repoPath)
        {
            return _repositories.Any(repo => repo.RepositoryPath == repoPath);
        }

        [Obsolete("Used only during testing")]
        public void Clear()
        {
            _repositories.Clear();
        }

        #endregion
    }
}
