// Stand-in for the TFS client object model: the team project collection and the project picker.
// The "server" is a team project collection described in a plain XML file (see ../collection.xml).
using Microsoft.TeamFoundation.Server;
using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Microsoft.TeamFoundation.Client
{
    public class TfsTeamProjectCollection
    {
        readonly object[] services;

        public TfsTeamProjectCollection(Uri uri)
        {
            this.Uri = uri;
            var document = XDocument.Load(uri.LocalPath);
            var workItemStore = new WorkItemStore(document);
            this.services = new object[] { workItemStore, new VersionControlServer(document, workItemStore) };
        }

        public Uri Uri { get; }

        public T GetService<T>() => this.services.OfType<T>().First();
    }

    public enum TeamProjectPickerMode { SingleProject }

    /// <summary>
    /// Opens no window: picks the collection file named by TFS_COLLECTION and its project named by
    /// TFS_PROJECT, and answers Cancel when that file or project is not there.
    /// </summary>
    public class TeamProjectPicker : IDisposable
    {
        public TeamProjectPicker(TeamProjectPickerMode mode, bool allowServerChange)
        {
        }

        public TfsTeamProjectCollection SelectedTeamProjectCollection { get; private set; }

        public ProjectInfo[] SelectedProjects { get; private set; } = new ProjectInfo[0];

        public DialogResult ShowDialog()
        {
            string path = Environment.GetEnvironmentVariable("TFS_COLLECTION");
            string name = Environment.GetEnvironmentVariable("TFS_PROJECT");
            if (!File.Exists(path))
                return DialogResult.Cancel;
            var collection = new TfsTeamProjectCollection(new Uri(Path.GetFullPath(path)));
            if (!collection.GetService<WorkItemStore>().Projects.Any(p => p.Name == name))
                return DialogResult.Cancel;
            this.SelectedTeamProjectCollection = collection;
            this.SelectedProjects = new[] { new ProjectInfo(name) };
            return DialogResult.OK;
        }

        public void Dispose()
        {
        }
    }
}

namespace Microsoft.TeamFoundation.Server
{
    public class ProjectInfo
    {
        internal ProjectInfo(string name)
        {
            this.Name = name;
        }

        public string Name { get; }
    }
}
