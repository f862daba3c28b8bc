/*
 * Base for VB daemon stage processes: it loads the VB PSI file for the daemon's project file, and
 * a subclass's ProcessFile walks it, reporting findings through AddHighlighting and
 * AddRehighlightedRange. As an IRecursiveElementProcessor it descends into element interiors by
 * default and, after each interior, dispatches VB elements to their own Accept and other elements
 * to VisitElement. Execute runs ProcessFile and packs the collected highlightings and ranges into
 * a DaemonStageProcessResult. Setting FullyRehighlighted makes that result report a whole-file
 * rehighlight instead of the range list.
 */
using System.Collections.Generic;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.VB.Stages;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Impl;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.VB.Tree;
using JetBrains.ReSharper.Psi.VB.Tree.Impl;
using JetBrains.Shell.Progress;
using JetBrains.Util;

namespace SydeLor.RGreatEx.VB.Stages.Processes
{
    internal abstract class VBDaemonStageProcessBase : ElementVisitor, IDaemonStageProcess, IRecursiveElementProcessor
    {
        private readonly IDaemonProcess myDaemonProcess;
        private readonly IVBFile myFile;
        private bool myFullyRehighlighted;
        protected readonly List<HighlightingInfo> myHighlightingInfos;
        protected readonly List<TextRange> myRehighlightedRanges;

        protected VBDaemonStageProcessBase(IDaemonProcess daemonProcess)
        {
            myDaemonProcess = daemonProcess;
            // The cast assumes the daemon targets a VB file; a PSI file of another language makes
            // this constructor throw InvalidCastException.
            myFile = (IVBFile)PsiManager.GetInstance(myDaemonProcess.Solution).GetPsiFile(myDaemonProcess.ProjectFile);
            myHighlightingInfos = new List<HighlightingInfo>();
            myRehighlightedRanges = new List<TextRange>();
        }

        public void AddHighlighting(VBHighlightingBase error)
        {
            // The cast requires the highlighting to also implement IHighlighting, as
            // CannotResolveResource does.
            AddHighlighting(error.Range, (IHighlighting)error);
        }

        public void AddHighlighting(DocumentRange range, IHighlighting error)
        {
            // Invalid ranges are dropped silently, so they never reach the result.
            if (!range.IsValid) return;

            var severity = error.Severity;
            var idString = error.AttributeId;
            // Highlightings with severity DO_NOT_SHOW, or with a null or empty attribute id, are
            // not stored and so are never displayed.
            if (severity != Severity.DO_NOT_SHOW && idString != null && !idString.Equals(string.Empty))
            {
                myHighlightingInfos.Add(new HighlightingInfo(range, error));
            }
        }

        public void AddRehighlightedRange(TextRange range)
        {
            // Once the whole file is marked as rehighlighted, individual ranges add nothing and
            // are ignored.
            if (myFullyRehighlighted) return;
            foreach (DocumentRange documentRange in File.GetIntersectingRanges(range))
            {
                // A file range can map onto several documents; only the pieces in the document
                // this daemon is processing are kept.
                if (documentRange.Document == DaemonProcess.Document)
                {
                    myRehighlightedRanges.Add(documentRange.TextRange);
                }
            }
        }

        public DaemonStageProcessResult Execute()
        {
            // Checking cancellation first lets an interrupted daemon abort with
            // ProcessCancelledException before the file walk starts.
            if (ProcessingIsFinished) return null;

            ProcessFile(myFile);

            var res = new DaemonStageProcessResult();
            // Highlightings stays unset when nothing was found.
            if (myHighlightingInfos.Count > 0) res.Highlightings = myHighlightingInfos.ToArray();
            res.FullyRehighlighted = myFullyRehighlighted;
            // Ranges are sent only when the result is not already flagged as a full rehighlight.
            if (!myFullyRehighlighted) res.RehighlightedRanges = myRehighlightedRanges.ToArray();
            return res;
        }

        public abstract void ProcessFile(IVBFile file);

        /// <summary>
        /// Returning true descends into every child; subclasses can override this to skip subtrees.
        /// </summary>
        public virtual bool InteriorShouldBeProcessed(IElement element)
        {
            return true;
        }

        public virtual void ProcessAfterInterior(IElement element)
        {
            var vbElement = element as IVBElement;
            if (vbElement != null)
            {
                vbElement.Accept(this);
            }
            else
            {
                VisitElement(element);
            }
        }

        public virtual void ProcessBeforeInterior(IElement element)
        {
        }

        public IDaemonProcess DaemonProcess
        {
            get { return myDaemonProcess; }
        }

        public IVBFile File
        {
            get { return myFile; }
        }

        public bool FullyRehighlighted
        {
            set { myFullyRehighlighted = value; }
        }

        public bool ProcessingIsFinished
        {
            get
            {
                // This property never reports completion: it either throws on an interrupt request
                // or returns false, so callers carry on.
                if (myDaemonProcess.InterruptFlag) throw new ProcessCancelledException();
                return false;
            }
        }
    }
}
