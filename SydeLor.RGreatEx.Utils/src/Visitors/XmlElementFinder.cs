namespace SydeLor.RGreatEx.Utils.Visitors {
    using System.Collections.Generic;

    using JetBrains.ReSharper.Psi;
    using JetBrains.ReSharper.Psi.Tree;

    using Predicate = System.Predicate<JetBrains.ReSharper.Psi.Tree.IElement>;

    /// <summary>
    /// Provides methods for finding specified <see cref="IElement"/>s by recursive tree processing.
    /// </summary>
    public class XmlElementFinder : IRecursiveElementProcessor {
        #region fields (private)

        /// <summary>
        /// Holds the matches of the last ProcessElement call only.
        /// </summary>
        private readonly List<IElement> foundElements = null;

        /// <summary>
        /// Contains checking predicate.
        /// </summary>
        private readonly Predicate predicate = null;

        private bool isFound = false;

        #endregion


        #region construct/destruct

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlElementFinder"/>.
        /// </summary>
        /// <param name="predicate">Defines a checking procedure.</param>
        public XmlElementFinder(Predicate predicate) {
            Assertion.IsNotNull(predicate, "predicate");
            this.predicate = predicate;
            this.isFound = false;
            this.foundElements = new List<IElement>();
        }

        #endregion


        #region properties (public)

        /// <summary>
        /// Gets whether the element was found.
        /// </summary>
        public bool IsFound {
            get { return this.isFound; }
        }

        public ICollection<IElement> Elements {
            get { return this.foundElements.AsReadOnly(); }
        }

        #endregion


        #region methods (public)

        /// <summary>
        /// Runs a fresh search from element; the results of any earlier search are cleared first.
        /// </summary>
        public void ProcessElement(IElement element) {
            Assertion.IsNotNull(element, "element");
            this.foundElements.Clear();
            this.isFound = false;
            ((IRecursiveElementProcessor) this).ProcessBeforeInterior(element);
            element.ProcessDescendants(this);
        }

        /// <summary>
        /// Checks if the children of the element should be processed.
        /// </summary>
        /// <param name="element">The element that is checked.</param>
        /// <returns>True if children of the element should be processed, otherwise False.</returns>
        bool IRecursiveElementProcessor.InteriorShouldBeProcessed(IElement element) {
            Assertion.IsNotNull(element, "element");
            // The subtree of a matching element is not entered, so only the outermost matches are
            // collected and nested matches below them are skipped.
            return !this.predicate(element);
        }

        /// <summary>
        /// Nothing is needed after the children are done.
        /// </summary>
        void IRecursiveElementProcessor.ProcessAfterInterior(IElement element) {}

        /// <summary>
        /// Checks if the current element is found or not.
        /// </summary>
        /// <param name="element">The current element.</param>
        void IRecursiveElementProcessor.ProcessBeforeInterior(IElement element) {
            Assertion.IsNotNull(element, "element");
            if (this.predicate(element)) {
                this.isFound = true;
                this.foundElements.Add(element);
            }
        }

        /// <summary>
        /// Checks if searching is finished. This property always returns False.
        /// </summary>
        bool IRecursiveElementProcessor.ProcessingIsFinished {
            // The walk is never stopped early, so every match in the tree is collected.
            get { return false; }
        }

        #endregion
    }
}
