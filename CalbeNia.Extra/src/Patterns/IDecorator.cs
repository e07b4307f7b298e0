namespace CalbeNia.Extra.Patterns
{
    using System;

    /// <summary>
    /// Interface for a decorator pattern.
    /// </summary>
    public interface IDecorator<TActionArg>
    {
        /// <summary>
        /// Gets or sets the child of this decorator.
        /// </summary>
        /// <value>The child decorator.</value>
        IDecorator<TActionArg> Child { get; set; }

        /// <summary>
        /// The action to perform.
        /// </summary>
        /// <param name="arg">The arg.</param>
        /// <returns>A decorated TActionArg.</returns>
        TActionArg Action(TActionArg arg);

        /// <summary>
        /// Adds a sub decorator (child of this decorator).
        /// </summary>
        /// <param name="decorator">The decorator.</param>
        void Add(IDecorator<TActionArg> decorator);

        /// <summary>
        /// Add range of sub decorators (child of this decorator).
        /// </summary>
        /// <param name="decorators">The decorators.</param>
        void Add(params IDecorator<TActionArg>[] decorators);
    }
}
