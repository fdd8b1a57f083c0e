/*
 * Background task that re-caches the base documents, then refreshes each one and gathers them into
 * a collection, exposed both as BaseDocuments and as the worker's result when run under a
 * BackgroundWorker. Cancellation is checked before re-caching and before each document.
 */
using System;
using System.ComponentModel;

using Belmebex.Base;

namespace Belmebex.Especs
{
	public class LoadBaseDocumentsTask : BackgroundTask
	{
	    public LoadBaseDocumentsTask()
		{
		}

	    public LoadBaseDocumentsTask(BackgroundWorker worker, DoWorkEventArgs workArgs) : base(worker, workArgs)
	    {
	    }
        
	    public BaseDocumentCollection BaseDocuments { get; private set; }
	    
		/// <summary>
		/// Re-caches the base documents, then refreshes and collects each of them.
		/// </summary>
		public override void Start()
		{
		    var baseDocuments = new BaseDocumentCollection();
            // Assigned before any work, so a cancelled run still leaves an empty or partial
            // collection visible to callers.
            this.BaseDocuments = baseDocuments;
            if (DoWorkEventArgs != null)
                DoWorkEventArgs.Result = baseDocuments;
		    if (CheckForCancellation())
		        return;
            
            Belmebex.Especs.BaseDocuments.ReCacheBaseDocuments();
            var baseDocs = Belmebex.Especs.BaseDocuments.GetBaseDocuments();
            // One work item per document, matching one ReportNextWorkItem call for each.
            TotalWorkItems = baseDocs.Count;

		    foreach (BaseDocument baseDoc in baseDocs)
		    {
                if (CheckForCancellation())
                    return;
                try
                {
                    ReportNextWorkItem("Loading " + baseDoc.Name + "...");
		            baseDoc.RefreshProperties();
		            baseDocuments.Add(baseDoc);
                }
                catch (Exception)
                {
                }
		    }
            ReportWorkComplete("Done.");
		}
	}
}
