using Alsarel.UI.Common;
using Alsarel.UI.Models;

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    /// <summary>
    /// The progress bar of the picture view: the operation of the current picture whose
    /// progress is shown, or null when none is.
    /// </summary>
    public class PictureProgress : ModelBase
    {
        private IOperationStatus _OperationStatus;
        public IOperationStatus OperationStatus
        {
            get { return _OperationStatus; }
        }

        public void SetBaseProgress(IOperationStatus status)
        {
            if (_OperationStatus != status)
            {
                _OperationStatus = status;
                OnPropertyChanged("OperationStatus");
            }
        }
    }
}
