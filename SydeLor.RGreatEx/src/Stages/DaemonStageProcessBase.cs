/*
 * Base for daemon stage processes that walk a PSI file and collect highlightings. Execute resolves
 * the file for the process's project file, calls the subclass's ProcessPSI, and hands the
 * collected HighlightingInfo list to the committer in one DaemonStageResult. During the walk,
 * subclasses report through AddHighlighting and AddRehighlightedRange. AddHighlighting drops
 * invalid ranges and hidden severities, and it filters warnings against per-file ignore regions
 * read from the process's custom data.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.Progress;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.CSharp.Stages;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.TextControl.Markup.Impl;
using JetBrains.Util;

namespace SydeLor.RGreatEx.Stages
{
    public abstract class DaemonStageProcessBase : IRecursiveElementProcessor, IDaemonStageProcess
    {
        private readonly List<EmbeddedObjectInfo> embeddedObjectInfos;
        private readonly List<HighlightingInfo> highlightingInfos;
        private readonly IgnoreWarningsRegionsInfo ignoreWarningsRegionsInfo;
        private readonly IDaemonProcess process;
        private readonly List<TextRange> rehighlightedRanges;
        /// <summary>
        /// A single lock for every list write and for the FullyRehighlighted setter.
        /// </summary>
        private readonly object lockObject = new object();

        private bool fullyRehighlighted;
        /// <summary>
        /// Set by Execute; AddRehighlightedRange depends on it, so that method can be used only
        /// during or after ProcessPSI.
        /// </summary>
        private IFile psiFile;

        protected DaemonStageProcessBase(IDaemonProcess process)
        {
            if (process == null)
                throw new ArgumentNullException("process");
            this.process = process;
            rehighlightedRanges = new List<TextRange>();
            highlightingInfos = new List<HighlightingInfo>();
            embeddedObjectInfos = new List<EmbeddedObjectInfo>();

            // Ignore regions are looked up per project file in a dictionary kept in the process's
            // custom data. When the dictionary or the entry is missing, the field stays null and
            // no warning filtering takes place.
            var temp = this.process.CustomData.GetData<Dictionary<IProjectFile, IgnoreWarningsRegionsInfo>>(IgnoreWarningsRegionsInfo.INFO_IN_CUSTOM_DATA_KEY);
            if (temp != null)
                temp.TryGetValue(process.ProjectFile, out ignoreWarningsRegionsInfo);
        }

        public IDaemonProcess DaemonProcess
        {
            get { return process; }
        }

        public bool FullyRehighlighted
        {
            get { return fullyRehighlighted; }

            set
            {
                lock (lockObject)
                {
                    fullyRehighlighted = value;
                }
            }
        }

        public virtual void Execute(Action<DaemonStageResult> commiter)
        {
            if (!ProcessingIsFinished)
            {
                psiFile = PsiManager.GetInstance(process.Solution).GetPsiFile(process.ProjectFile);
                if (psiFile != null)
                    ProcessPSI(psiFile);
                // The committer receives the collected list even when no PSI file was found.
                commiter(new DaemonStageResult(highlightingInfos));
            }
        }

        public bool ProcessingIsFinished
        {
            // Never returns true: a set interrupt flag throws ProcessCancelledException, which
            // aborts the stage, and otherwise processing goes on.
            get
            {
                if (process.InterruptFlag)
                    throw new ProcessCancelledException();
                return false;
            }
        }

        public virtual bool InteriorShouldBeProcessed(IElement element)
        {
            // Descends into every non-null element.
            return !(element == null);
        }

        public virtual void ProcessBeforeInterior(IElement element)
        {
        }

        public virtual void ProcessAfterInterior(IElement element)
        {
        }

        public void AddEmbeddedObject(EmbeddedObjectInfo embeddedObject)
        {
            lock (lockObject)
            {
                embeddedObjectInfos.Add(embeddedObject);
            }
        }

        public void AddHighlighting(HighlightingBase error)
        {
            if (error == null)
                throw new ArgumentNullException("error");
            AddHighlighting(error.Range, error);
        }

        public void AddHighlighting(DocumentRange range, IHighlighting error)
        {
            if (error == null)
                throw new ArgumentNullException("error");
            if (!range.IsValid())
                return;

            // Severity decides the path: DO_NOT_SHOW is discarded, ERROR and INFO are always kept,
            // and every other severity goes through the ignore-region checks.
            switch (DaemonUtil.GetAttributes(error).Severity)
            {
                case Severity.DO_NOT_SHOW:
                    return;

                case Severity.ERROR:
                case Severity.INFO:
                    lock (lockObject)
                    {
                        AddHighlighting(new HighlightingInfo(range, error));
                    }
                    break;

                default:
                    // A warning is dropped inside an ignore region, and elsewhere when any PublicId
                    // or configurable-severity id on its type is turned off there.
                    if (ignoreWarningsRegionsInfo != null && (!ignoreWarningsRegionsInfo.HighlightWarningsInRange(range.TextRange) || !IsHighlightedInRange(range, error)))
                        return;

                    lock (lockObject)
                    {
                        AddHighlighting(new HighlightingInfo(range, error));
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns false as soon as one PublicId or configurable-severity id declared directly on
        /// the highlighting's type is turned off for the range; a type with neither attribute
        /// passes.
        /// </summary>
        private bool IsHighlightedInRange(DocumentRange range, IHighlighting error)
        {
            foreach (PublicIdAttribute attribute in error.GetType().GetCustomAttributes(typeof(PublicIdAttribute), false))
            {
                if (!ignoreWarningsRegionsInfo.HighlightSpecificWarningInRange(attribute.Id, range.TextRange))
                    return false;
            }

            foreach (ConfigurableSeverityHighlightingAttribute attribute in error.GetType().GetCustomAttributes(typeof(ConfigurableSeverityHighlightingAttribute), false))
            {
                if (!ignoreWarningsRegionsInfo.HighlightSpecificWarningInRange(attribute.ConfigurableSeverityId, range.TextRange))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Takes no lock itself; the public overloads lock before calling it.
        /// </summary>
        protected void AddHighlighting(HighlightingInfo highlightingInfo)
        {
            highlightingInfos.Add(highlightingInfo);
        }

        public void AddRehighlightedRange(TextRange range)
        {
            // Nothing is recorded once the whole file is marked rehighlighted, or for an invalid
            // range.
            if (!FullyRehighlighted && range.IsValid())
            {
                lock (lockObject)
                {
                    // One text range of the PSI file may map to several document ranges; only
                    // those in the document this daemon process works on are kept.
                    DocumentRange[] documentRageArray = psiFile.GetIntersectingRanges(range);
                    for (int i = 0; i < documentRageArray.Length; i++)
                    {
                        DocumentRange item = documentRageArray[i];
                        if (item.Document == DaemonProcess.Document)
                            rehighlightedRanges.Add(item.TextRange);
                    }
                }
            }
        }

        /// <summary>
        /// Called by Execute with a non-null file; subclasses report their results through
        /// AddHighlighting and AddRehighlightedRange.
        /// </summary>
        protected abstract void ProcessPSI(IFile file);
    }
}
