/*
 * Backs the wizard's summary page. The constructor splits the component actions into adds and
 * removes and passes them, with the missing components, to Logger to be saved. It then exposes the
 * log's location as a URI that raises PropertyChanged for the view.
 */
namespace Teltarex.Acme.Wizard.Pages.ViewModel
{
  using global::Acme.Actions.ActionInfo;
  using global::Acme.DataModel.Model;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using System.IO;
  using Teltarex.Acme.Utils.Logger;

  public class SummaryPageViewModel : INotifyPropertyChanged
  {
    public readonly List<IComponentActionInfo> AddactionInfos;
    public readonly List<IComponentActionInfo> RemoveactionInfos;
    public readonly List<AcmeComponent> MissingComponents;
    private Uri _summaryUri;

    public SummaryPageViewModel(List<IComponentActionInfo> actionInfos,
                                List<AcmeComponent> missingComponents)
    {
      // Actions of any other type end up in neither list.
      this.AddactionInfos = actionInfos.Where(actionInfo => actionInfo.ActionType == ActionType.Add).ToList();
      this.RemoveactionInfos = actionInfos.Where(actionInfo => actionInfo.ActionType == ActionType.Remove).ToList();
      this.MissingComponents = missingComponents;
      this.GenerateSummary();
    }

    public Uri SummaryUri
    {
      get
      {
        return _summaryUri;
      }
      set
      {
        _summaryUri = value;
        this.OnPropertyChanged("SummaryUri");
      }
    }

    public string SummaryXmlFilePath
    {
      get
      {
        // A fixed name in the temp folder, so every instance points to the same path.
        return Path.Combine(Path.GetTempPath(), "Log.xml");
      }
    }

    public void GenerateSummary()
    {
      var logger = new Logger(Path.GetDirectoryName(SummaryXmlFilePath), this.AddactionInfos, this.RemoveactionInfos, this.MissingComponents);
      logger.Save();
      // Set after Save, so a bound view receives the URI only once the logger has written to that
      // folder.
      this.SummaryUri = new Uri(this.SummaryXmlFilePath);
    }

    public event PropertyChangedEventHandler PropertyChanged;
    public void OnPropertyChanged(string propertyName)
    {
      // Copied to a local so that a handler removed between the null check and the call can't
      // cause a null reference.
      var propertChanged = this.PropertyChanged;
      if (propertChanged != null)
      {
        propertChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}
