/*
 * Fetches example, device and board lists and example project archives from the configurator
 * backend. Each call formats an AcmeServerEndPoints template with the backend base URL from the
 * statically imported settings, then sends it through the injected IHttpRequestHandler. GET
 * replies are deserialized into the AcmeDataPuller models. Downloading first GETs the project
 * content, then POSTs it back to the generate endpoint and saves the reply to a temp file. No
 * state is kept between calls except the handler.
 */
using Teltarex.Acme.Server;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using static Acme.Utils.AcmeDebugStatus.AcmeDebugStatusSettings;

namespace Teltarex.Acme.Server
{
    /// <summary>
    /// Wraps the configurator REST API, building each URL from TeltarexStartBackendURL and turning
    /// JSON replies into model objects.
    /// </summary>
    public class AcmeExampleProvider : IAcmeExampleProvider, IExampleProvider
    {
        /// <summary>
        /// Every request goes through this handler, so a test double can replace the network.
        /// </summary>
        private IHttpRequestHandler _httpRequestHandler;

        public AcmeExampleProvider(IHttpRequestHandler httpRequestHandler)
        {
            _httpRequestHandler = httpRequestHandler;
        }

        /// <inheritdoc cref="IExampleProvider"/>
        public BackendInfo GetBackendInfo()
        {
            string url = string.Format(AcmeServerEndPoints.BackendInfo, TeltarexStartBackendURL);
            string response = _httpRequestHandler.GetResponse(url);
            return JsonConvert.DeserializeObject<BackendInfo>(response);
        }

        /// <inheritdoc cref="IExampleProvider"/>
        public List<IExampleProjectInfo> GetAvailableProjects()
        {
            // Flattens groups into one entry per project. For example, an example with three
            // projects gives three entries that share its name, identifier, categories and
            // description and differ only in ProjectIdentifier and Board.
            var projGroups = GetProjectGroups();
            var projList = new List<IExampleProjectInfo>();

            foreach(var grp in projGroups.result)
            {
                grp.projects.ForEach(x => projList.Add(new AcmeExampleProjectInfo {
                    Name = grp.name,
                    Identifier = grp.identifier,
                    Categories = grp.categories,
                    ProjectIdentifier = x.identifier,
                    Board = x.board,
                    Description = grp.description
                }));
            };
            return projList;
        }

        /// <inheritdoc cref="IExampleProvider"/>
        public List<Device> GetAvailableDevices()
        {
            var devices = GetDevices();
            return devices.result;
        }

        public List<Board> GetAvailableBoards()
        {
            var boards = GetBoards();
            return boards.result;
        }

        /// <inheritdoc cref="IExampleProvider"/>
        public string DownloadProject(IExampleProjectInfo projectInfo)
        {
            // Both identifiers are needed: the content URL places the example identifier before
            // the project identifier.
            var projectContent = GetProjectContent(projectInfo.Identifier, projectInfo.ProjectIdentifier);
            dynamic project = new JObject();
            // The content reply is parsed without a model, so result is a dynamic JSON token.
            project = projectContent.result;

            // Splices the two marker fields into the project JSON by stripping its outer braces.
            // For example, result {"name":"x"} becomes {"jsonForm":"1",
            // "formatVersion":2,"name":"x"}, apart from whitespace.
            var jsonData = "{\"jsonForm\":\"1\", \"formatVersion\":2," + project.ToString().TrimStart('{').TrimEnd('}') + "}";
            // GetTempFileName creates an empty file, and DownloadFile writes the generated archive
            // into it.
            var filePath = Path.GetTempFileName();
            var url = string.Format(AcmeServerEndPoints.GenerateProject, TeltarexStartBackendURL);
            _httpRequestHandler.DownloadFile(url, jsonData, filePath);
            // The caller receives only the path and owns the temp file from here on.
            return filePath;

        }

        public void CreateProject(IExampleProjectInfo projectInfo, ProjectCreationInfo creationInfo)
        {
        }

        #region API methods

        private ProjectGroups GetProjectGroups()
        {
            var url = string.Format(AcmeServerEndPoints.ProjectGroups, TeltarexStartBackendURL);
            var response = _httpRequestHandler.GetResponse(url);
            return JsonConvert.DeserializeObject<ProjectGroups>(response);
        }

        /// <summary>
        /// Returns dynamic because the project content is passed on as JSON rather than mapped to a
        /// model.
        /// </summary>
        private dynamic GetProjectContent(string group, string project)
        {
            var url = string.Format(AcmeServerEndPoints.ProjectContent, TeltarexStartBackendURL, group, project);
            var response = _httpRequestHandler.GetResponse(url);
            return JsonConvert.DeserializeObject(response);
        }

        private Devices GetDevices()
        {
            var url = string.Format(AcmeServerEndPoints.Devices, TeltarexStartBackendURL);
            var response = _httpRequestHandler.GetResponse(url);
            return JsonConvert.DeserializeObject<Devices>(response);
        }

        private Boards GetBoards()
        {
            var url = string.Format(AcmeServerEndPoints.Boards, TeltarexStartBackendURL);
            var response = _httpRequestHandler.GetResponse(url);
            return JsonConvert.DeserializeObject<Boards>(response);
        }
        #endregion
    }
}
