/*
 * Data-contract type carrying LambdaMin and LambdaMax integer bounds.
 */
using System.Runtime.Serialization;

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    [DataContract]
    public class DepthInfo
    {
        [DataMember]
        public int LambdaMin;

        [DataMember]
        public int LambdaMax;
    }
}
