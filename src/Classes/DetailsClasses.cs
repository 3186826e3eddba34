/*
 * Defines three classes of identical shape, ViewDetails, ProcedureDetails and TriggerDetails, each
 * holding a name, a queue of string-array rows and a creation statement text. Each exposes its
 * queue read-only but returns the live instance, so callers fill it in place. Equality compares
 * the two strings by content and the queue by reference. Because every queue is created with its
 * object and never replaced, two distinct instances never compare equal, even when their contents
 * match. == and != throw on null operands, while Equals returns false for null or another type.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace Nyx.Classes
{
    /// <summary>
    /// Holds generic database structures through its Queues
    /// </summary>
    public class ViewDetails
    {
        /// <summary>
        /// Both strings start empty rather than null, which lets GetHashCode call GetHashCode on
        /// them directly.
        /// </summary>
        private string name = string.Empty;
        /// <summary>
        /// Each item is one row held as a string array. The queue is created here and has no
        /// setter, so its identity is fixed for the object's lifetime.
        /// </summary>
        private Queue<string[]> info = new Queue<string[]>();
        private string createStm = string.Empty;

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public System.Collections.Generic.Queue<string[]> Info
        {
            get { return this.info; }
        }

        public string CreateStm
        {
            get { return this.createStm; }
            set { this.createStm = value; }
        }


        public override int GetHashCode()
        {
            // Sums the three int hashes, takes the square root and truncates. For example, hashes
            // 10, 20 and 6 sum to 36, which gives 6.
            return (int)Math.Sqrt(
                this.name.GetHashCode()
                + this.info.GetHashCode()
                + this.createStm.GetHashCode()
            );
        }

        public static bool operator ==(ViewDetails struct1, ViewDetails struct2)
        {
            // The object cast keeps this a reference null check instead of re-entering this
            // operator.
            if ((object)struct1 == null)
            {
                throw new ArgumentNullException(
                    "struct1",
                    GuiHelper.GetResourceMsg("ArgumentNull")
                );
            }

            if ((object)struct2 == null)
            {
                throw new ArgumentNullException(
                    "struct2",
                    GuiHelper.GetResourceMsg("ArgumentNull")
                );
            }

            // Because info is never replaced, this clause holds only when struct1 and struct2 are
            // the same object.
            if (struct1.name == struct2.name
                && struct1.info == struct2.info
                && struct1.createStm == struct2.createStm
            )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator !=(ViewDetails struct1, ViewDetails struct2)
        {
            if ((object)struct1 == null)
            {
                throw new ArgumentNullException(
                    "struct1",
                    GuiHelper.GetResourceMsg("ArgumentNull")
                );
            }

            if ((object)struct2 == null)
            {
                throw new ArgumentNullException(
                    "struct2",
                    GuiHelper.GetResourceMsg("ArgumentNull")
                );
            }

            // Negates == after its own null checks, so null still throws here rather than
            // returning true.
            return !(struct1 == struct2);
        }

        public override bool Equals(Object obj)
        {
            ViewDetails p = obj as ViewDetails;

            // A null or foreign obj makes p null, and the check returns false before the throwing
            // operator is reached.
            if ((object)p != null && this == p)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Holds generic database structures through its Queues
    /// </summary>
    public class ProcedureDetails
    {
        /// <summary>
        /// Name and statement start empty, so the hash code can be computed before either is set.
        /// </summary>
        private string name = string.Empty;
        /// <summary>
        /// This queue is fixed per instance, like the one in ViewDetails, so == on it is an
        /// identity test.
        /// </summary>
        private Queue<string[]> info = new Queue<string[]>();
        private string createStm = string.Empty;

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public System.Collections.Generic.Queue<string[]> Info
        {
            get { return this.info; }
        }

        public string CreateStm
        {
            get { return this.createStm; }
            set { this.createStm = value; }
        }


        public override int GetHashCode()
        {
            // Uses the same square-root-of-sum scheme as ViewDetails: hashes summing to 49 give 7.
            return (int)Math.Sqrt(
                this.name.GetHashCode()
                + this.info.GetHashCode()
                + this.createStm.GetHashCode()
            );
        }

        public static bool operator ==(ProcedureDetails struct1, ProcedureDetails struct2)
        {
            // Null operands are rejected, so compare a possibly null ProcedureDetails with a cast
            // to object instead.
            if ((object)struct1 == null)
            {
                throw new ArgumentNullException(
                    "struct1",
                    GuiHelper.GetResourceMsg("ArgumentNull")
                );
            }

            if ((object)struct2 == null)
            {
                throw new ArgumentNullException(
                    "struct2",
                    GuiHelper.GetResourceMsg("ArgumentNull")
                );
            }

            // Content equality of name and createStm cannot make distinct instances equal, because
            // the info clause compares references.
            if (struct1.name == struct2.name
                && struct1.info == struct2.info
                && struct1.createStm == struct2.createStm
            )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator !=(ProcedureDetails struct1, ProcedureDetails struct2)
        {
            if ((object)struct1 == null)
            {
                throw new ArgumentNullException(
                    "struct1",
                    GuiHelper.GetResourceMsg("ArgumentNull")
                );
            }

            if ((object)struct2 == null)
            {
                throw new ArgumentNullException(
                    "struct2",
                    GuiHelper.GetResourceMsg("ArgumentNull")
                );
            }

            return !(struct1 == struct2);
        }

        public override bool Equals(Object obj)
        {
            ProcedureDetails p = obj as ProcedureDetails;

            // Equals never throws for null, unlike the operators it delegates to.
            if ((object)p != null && this == p)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Holds generic database structures through its Queues
    /// </summary>
    public class TriggerDetails
    {
        /// <summary>
        /// Starts empty rather than null, so GetHashCode and == work on a freshly created instance.
        /// </summary>
        private string name = string.Empty;
        /// <summary>
        /// Rows are added through Info. Nothing replaces this queue, so each TriggerDetails owns
        /// exactly one.
        /// </summary>
        private Queue<string[]> info = new Queue<string[]>();
        private string createStm = string.Empty;

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public System.Collections.Generic.Queue<string[]> Info
        {
            get { return this.info; }
        }

        public string CreateStm
        {
            get { return this.createStm; }
            set { this.createStm = value; }
        }


        public override int GetHashCode()
        {
            // A sum of 100 gives 10, and nearby sums such as 100 to 120 all truncate to 10, so
            // many different instances share a hash code.
            return (int)Math.Sqrt(
                this.name.GetHashCode()
                + this.info.GetHashCode()
                + this.createStm.GetHashCode()
            );
        }

        /// <summary>
        /// Throws ArgumentNullException for either null operand, naming that operand in the
        /// exception.
        /// </summary>
        public static bool operator ==(TriggerDetails struct1, TriggerDetails struct2)
        {
            if ((object)struct1 == null)
            {
                throw new ArgumentNullException(
                    "struct1",
                    GuiHelper.GetResourceMsg("ArgumentNull")
                );
            }

            if ((object)struct2 == null)
            {
                throw new ArgumentNullException(
                    "struct2",
                    GuiHelper.GetResourceMsg("ArgumentNull")
                );
            }

            // Holds only when both operands are the same instance, since each info queue is unique
            // to its object.
            if (struct1.name == struct2.name
                && struct1.info == struct2.info
                && struct1.createStm == struct2.createStm
            )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator !=(TriggerDetails struct1, TriggerDetails struct2)
        {
            if ((object)struct1 == null)
            {
                throw new ArgumentNullException(
                    "struct1",
                    GuiHelper.GetResourceMsg("ArgumentNull")
                );
            }

            if ((object)struct2 == null)
            {
                throw new ArgumentNullException(
                    "struct2",
                    GuiHelper.GetResourceMsg("ArgumentNull")
                );
            }

            // != is the negation of ==, so it is true for any two distinct TriggerDetails objects.
            return !(struct1 == struct2);
        }

        public override bool Equals(Object obj)
        {
            TriggerDetails p = obj as TriggerDetails;

            // The type test through as filters out objects that are not TriggerDetails before the
            // operator is used.
            if ((object)p != null && this == p)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


    }

}
