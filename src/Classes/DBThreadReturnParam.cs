/*
 * Carries the results of one database action back to its callback: a row count, two untyped
 * payloads, three string queues, a possible exception, the action kind, a DataSet and the query
 * text. The producer fills fields through the properties and the SetGQString methods, and the
 * receiver reads them. Equality is checked field by field, but most fields are reference types
 * whose == compares references. Two instances therefore match only when they share the same queue,
 * payload and DataSet objects. The hash code is built from the same fields.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Nyx.Classes
{
    /// <summary>
    /// The instances of this class are used to pass back to the callbacks the
    /// styling parameters declared by the callback caller.
    /// </summary>
    public class DBThreadReturnParam
    {
        /// <summary>
        /// Number of rows touched by the action, kept as a double and compared with exact double
        /// equality in ==.
        /// </summary>
        private double affRows = 0;
        /// <summary>
        /// Untyped payloads. == compares them with object ==, which is reference equality, so equal
        /// values boxed separately do not match.
        /// </summary>
        private object data1;
        private object data2;
        /// <summary>
        /// Each queue starts empty and non-null, and GetHashCode dereferences all three without a
        /// null check.
        /// </summary>
        private Queue<string> gqString1 = new Queue<string>();
        private Queue<string> gqString2 = new Queue<string>();
        private Queue<string> gqString3 = new Queue<string>();
        private DBException dbException;
        private DatabaseAction thrAction;
        private DataSet ds;
        private string query = string.Empty;

        /// <summary>
        /// Replaces the whole queue rather than copying items into it. The caller's queue object
        /// becomes the one exposed by GQString1 and compared by reference in ==.
        /// </summary>
        public void SetGQString1(Queue<string> gq)
        {
            this.gqString1 = gq;
        }

        public void SetGQString2(Queue<string> gq)
        {
            this.gqString2 = gq;
        }

        public void SetGQString3(Queue<string> gq)
        {
            this.gqString3 = gq;
        }

        public double AffRows
        {
            get { return this.affRows; }
            set { this.affRows = value; }
        }

        public object Data1
        {
            get { return this.data1; }
            set { this.data1 = value; }
        }

        public object Data2
        {
            get { return this.data2; }
            set { this.data2 = value; }
        }

        /// <summary>
        /// The property is read-only but returns the live queue, so a reader can still enqueue or
        /// dequeue items in place.
        /// </summary>
        public Queue<string> GQString1
        {
            get { return this.gqString1; }
        }

        public Queue<string> GQString2
        {
            get { return this.gqString2; }
        }

        public Queue<string> GQString3
        {
            get { return this.gqString3; }
        }

        public DBException DBException
        {
            get { return this.dbException; }
            set { this.dbException = value; }
        }

        public DatabaseAction ThrAction
        {
            get { return this.thrAction; }
            set { this.thrAction = value; }
        }

        public DataSet DS
        {
            get { return this.ds; }
            set { this.ds = value; }
        }

        public string Query
        {
            get { return this.query; }
            set { this.query = value; }
        }

        /// <summary>
        /// Data1, Data2, DBException and DS count as 0 while they are null.
        /// </summary>
        public override int GetHashCode()
        {
            // Adds the field hash codes as ints, which wrap on overflow in the default unchecked
            // context. It then takes the square root of the sum as a double and truncates it to
            // int. For example, a sum of 17 gives 4.12 and returns 4.
            return (int)Math.Sqrt(
                this.affRows.GetHashCode()
                + (this.data1 == null ? 0 : this.data1.GetHashCode())
                + (this.data2 == null ? 0 : this.data2.GetHashCode())
                + this.gqString1.GetHashCode()
                + this.gqString2.GetHashCode()
                + this.gqString3.GetHashCode()
                + (this.dbException == null ? 0 : this.dbException.GetHashCode())
                + this.thrAction.GetHashCode()
                + (this.ds == null ? 0 : this.ds.GetHashCode())
                + this.query.GetHashCode()
            );
        }

        public static bool operator ==(DBThreadReturnParam struct1, DBThreadReturnParam struct2)
        {
            // Casting to object makes this a plain reference check; without the cast the
            // comparison would call this overloaded operator again.
            if ((object)struct1 == null)
            {
                // A null operand raises an exception rather than yielding true or false, so
                // callers must check for null before using == or !=.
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

            // The query strings compare by content and AffRows by value, while the queues,
            // payloads and DataSet compare by reference.
            if (struct1.affRows == struct2.affRows
                && struct1.data1 == struct2.data1
                && struct1.data2 == struct2.data2
                && struct1.gqString1 == struct2.gqString1
                && struct1.gqString2 == struct2.gqString2
                && struct1.gqString3 == struct2.gqString3
                && struct1.dbException == struct2.dbException
                && struct1.thrAction == struct2.thrAction
                && struct1.ds == struct2.ds
                && struct1.query == struct2.query
            )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator !=(DBThreadReturnParam struct1, DBThreadReturnParam struct2)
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

            // Negates == after repeating the same null checks, so both operators reject null in
            // the same way.
            return !(struct1 == struct2);
        }

        public override bool Equals(Object obj)
        {
            DBThreadReturnParam p = obj as DBThreadReturnParam;

            // p is null when obj is null or of another type. The object cast skips the overloaded
            // ==, which would throw, so Equals returns false there instead.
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
