/*
 * Exposes the "public role" detail as a property and a chainable setter, and names the type with
 * its "a" article detail in front.
 */
using Engine;
using Drama;

namespace Adventure
{
    internal class TypeRole : TypeElement
    {
        public string public_role
        {
            get
            {
                return Detail("public role");
            }
            set
            {
                this.SetDetail("public role", value, '*', false);
            }
        }

        public TypeRole SetPublicRole(string pr)
        {
            public_role = pr;
            return this;
        }

        public TypeRole()
        {
        }

        public TypeRole(TypeElement kind)
            : base(kind)
        {
        }

        public override string ToString(string op, char mode = ' ')
        {
            var art = this.Detail("a");
            // With article "an" and name "owl", both "name" and "long name" give "an owl"; every
            // other op goes to the base.
            var a = art == null ? string.Empty : art + " ";

            switch (op)
            {
                case "short name":
                case "name":
                    return a + this.name;

                case "long name":
                    return a + this.name;
            }

            return base.ToString(op, mode);
        }
    }
}
