/*
 * Holds one dialog request: the prefab to show, optional parameters, and suspendable and
 * system-dialog flags.
 */
using Jackpot;
using UnityEngine;


namespace Penguin.View.Common.Dialog
{
	public class RequestDialogData
	{
		public GameObject Prefab { get; private set; }
		public IMemory Parameters { get; private set; }
		public bool Suspendable { get; private set; }
		public bool SystemDialog { get; private set; }

		/// <summary>
		/// Parameters is null when left out, and the private setters fix all values here.
		/// </summary>
		public RequestDialogData(GameObject prefab, bool suspendable, bool systemDialog, IMemory parameters = null)
		{
			Prefab = prefab;
			Parameters = parameters;
			Suspendable = suspendable;
			this.SystemDialog = systemDialog;
		}
	}
}
