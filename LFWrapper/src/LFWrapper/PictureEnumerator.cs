/*
 * Implements the non-generic IEnumerator.Current by returning the generic Current, so both views
 * yield the same IPicture.
 */
using System.Collections;
using System.Collections.Generic;
using Alsarel.UI.Models;

namespace LFWrapper
{
    public partial class PictureEnumerator : NativePictureEnumeratorBase, IEnumerator<IPicture>
    {
        object System.Collections.IEnumerator.Current
        {
            get
            {
                return this.Current;
            }
        }
    }
}
