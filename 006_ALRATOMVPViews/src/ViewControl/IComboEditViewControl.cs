/*
 * Text control that also accepts a list of string items to offer.
 */
using System.Collections.Generic;

namespace ALRATO.MVP.Views.ViewControl
{
	public interface IComboEditViewControl : ITextViewControl
	{
		void SetItems(IEnumerable<string> items);
	}
}
