using System;

namespace SyleTix.Advanced.MatLab
{
    /// <summary>
    /// Holds the type and the status tracker of a member.
    /// </summary>
    internal abstract class ValueTagBase
    {
        #region Constructors

        /// <summary>Initializes a new instance of <see cref="ValueTagBase" />.</summary>
        /// <param name="memberType">The type of the member.</param>
        /// <param name="nameResolver">The resolver for the name.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// <paramref name="memberType" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="T:System.ArgumentNullException">
        /// <paramref name="nameResolver" /> is <see langword="null" />.
        /// </exception>
        protected ValueTagBase(ITypedItem memberType, StatusTracker nameResolver)
        {
            // Both arguments are checked before either is stored, so a failed check leaves no
            // partially set state behind.
            ArgumentGuard.aei(memberType, StringResolver.GetString(1496441373), false);
            ArgumentGuard.aei(nameResolver, StringResolver.GetString(1496441362), false);
            this.memberType = memberType;
            this.nameResolver = nameResolver;
        }

        #endregion

        #region Methods

        /// <summary>Gets an instance of <see cref="ITypedItem" />.</summary>
        /// <returns>Instance of <see cref="ITypedItem" />.</returns>
        public ITypedItem GetDevice()
        {
            return this.memberType;
        }

        /// <summary>Gets an instance of <see cref="StatusTracker" />.</summary>
        /// <returns>Instance of <see cref="StatusTracker" />.</returns>
        public StatusTracker GetAddress()
        {
            return this.nameResolver;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Set only in the constructor and never null afterwards, so GetDevice never returns null.
        /// </summary>
        private ITypedItem memberType;

        /// <summary>
        /// Like memberType, set once in the constructor and never null afterwards.
        /// </summary>
        private StatusTracker nameResolver;

        #endregion
    }

}
