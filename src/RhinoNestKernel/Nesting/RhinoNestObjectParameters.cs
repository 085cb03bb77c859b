/*
 * Holds the nesting settings of one object: a copy count, a remaining count kept apart from it,
 * priority, orientation, criterion, and the id sent to the engine. The shorter constructors chain
 * to the four-argument one, which gives defaults of one copy, priority 0, Fixed orientation and
 * GivenOrientationAsBasicOne, and sets Id to -1. Setting Copies also resets RemainingCopies, while
 * RemainingCopies can be changed alone and restored with ResetRemainingCopies.
 */
namespace RhinoNestKernel.Nesting
{
    public class RhinoNestObjectParameters
    {
        #region Private members

        private  int                                copies;

        private int                                 remainingCopies;

        private ObjectCriterion                     criterion;

        private ObjectOrientation                   orientation;

        private int                                 priority;

        private int                                 _id;

        #endregion

        #region Constructors


        /// <summary>
        /// Writes the copies and remainingCopies fields directly, without the Copies setter, so the
        /// source's remaining count carries over instead of being reset to its copy count.
        /// </summary>
        public RhinoNestObjectParameters(RhinoNestObjectParameters parameters)
        {
            this.Id = parameters.Id;
            this.copies           = parameters.Copies;
            this.remainingCopies           = parameters.RemainingCopies;
            this.Priority                   = parameters.Priority;
            this.Orientation                = parameters.Orientation;
            this.Criterion                  = parameters.Criterion;
             
        }

        public RhinoNestObjectParameters()
            : this(1)
        {

        }

        public RhinoNestObjectParameters(int copies)
            : this(copies, 0)
        {

        }

        public RhinoNestObjectParameters(int copies, int priority)
            : this(copies, priority, ObjectOrientation.Fixed)
        {

        }

        public RhinoNestObjectParameters(int copies, int priority, ObjectOrientation orientation)
            : this(copies, priority, orientation, ObjectCriterion.GivenOrientationAsBasicOne)
        {

        }


        public RhinoNestObjectParameters(int copies, 
                                       int priority, 
                                       ObjectOrientation orientation,
                                       ObjectCriterion criterion)
        {

            // -1 marks an id the engine has not yet assigned.
            this.Id = -1;

            this.copies = copies;
            // A new instance starts with every copy still remaining.
            this.remainingCopies = this.copies;

            this.Priority = priority;
            this.Orientation = orientation;
            this.Criterion = criterion;
        }


        #endregion

        #region Properties


        /// <summary>
        /// Критерий для заполнения объекта
        /// </summary>
        public ObjectCriterion Criterion
        {
            get { return criterion; }
            set { criterion = value; }
        }


        /// <summary>
        /// Настройки ориентации объекта
        /// </summary>
        public ObjectOrientation Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }


        /// <summary>
        /// Приоритетность данного объекта
        /// </summary>
        public int Priority
        {
            get { return priority; }
            set { priority = value; }
        }




        /// <summary>
        /// Количество деревьев данного типа
        /// </summary>
        public int Copies
        {
            get { return this.copies; }
            // Any assignment, even of an unchanged value, resets the remaining count; for example,
            // with Copies 5 and RemainingCopies 2, setting Copies = 5 brings RemainingCopies back
            // to 5.
            set
            {
                this.copies = value;
                this.remainingCopies = value;
            }
        }

        /// <summary>
        /// Id назначенный ядром.
        /// </summary>
        public int Id
        {
            get { return this._id; }
            set { this._id = value; }
        }


        /// <summary>
        /// Количество оставшихся необработанных деревьев
        /// </summary>
        public int RemainingCopies
        {
            // No check ties this to Copies; it can be set above it or below zero.
            get { return this.remainingCopies; }
            set { this.remainingCopies = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Restores the remaining count to the copy count, for example from 2 back to 5 when Copies
        /// is 5.
        /// </summary>
        public void ResetRemainingCopies()
        {
            this.remainingCopies = this.copies;
        }

        #endregion
    }
}
