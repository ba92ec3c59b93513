/*
 * Person is a Role that adds a surname and a two-way marriage link, both kept as details, and
 * fills in a random first name and surname by gender when none are given. Its ToString(op, mode)
 * handles the name formats and passes every other op on to Role; in Gen mode each name format ends
 * in "'s". Marry links both people and gives them one shared surname.
 */
using Engine;

namespace Drama
{
    class Person : Role
    {
        /// <summary>
        /// Chains to the gender constructor with a character drawn by Engine.Rand.Rnd from "fm".
        /// </summary>
        public Person() : this(Engine.Rand.Rnd("fm"))
        {
        }
        /// <summary>
        /// The base copy runs first. The surname is then copied as a detail so that it sits on the
        /// new version itself.
        /// </summary>
        public Person(Person pst, bool det = true) : base(pst, det)
        {
            surname = pst.surname;
        }
        /// <summary>
        /// The base constructor stores the gender first, and the name is picked from the gender
        /// read back. Any character other than 'm', such as 'n', gets a female first name.
        /// </summary>
        public Person(char gen) : base(gen)
        {
            if (gender == 'm') name = Names.Male.Get(false).Capitalize();
            else name = Names.Female.Get(false).Capitalize();
            surname = Names.Surname.Get(false).Capitalize();
        }
        public Person(char gen, string n, string sn) : base(gen, n)
        {
            surname = sn;
        }
        public new Person past => base.past as Person;
        public new Person root => base.root as Person;
        /// <summary>
        /// Gives an empty article, so Role's "name" and "unique name" formats put nothing such as
        /// "the" in front of a person.
        /// </summary>
        public override string the
        {
            get
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Plot.AddFeature and Role.ContainedName compare this "first last" string. Two people with
        /// the same full name count as duplicates.
        /// </summary>
        public override string unique_name
        {
            get
            {
                return name + " " + surname;
            }
        }
        public string surname
        {
            get
            {
                return Detail("surname");
            }
            set
            {
                SetDetail("surname", value);
            }
        }
        /// <summary>
        /// Stored as an id detail through SetDetailID and resolved back to a Person through
        /// DetailAs.
        /// </summary>
        public Person married
        {
            get
            {
                return this.DetailAs<Person>("married");
            }
            set
            {
                this.SetDetailID("married", value);
            }
        }
        public override string ToString(string op, char mode = Nom)
        {
            switch (op)
            {
                case "first name":
                    return name + (mode == Gen ? "'s" : string.Empty);

                case "obscured":
                    // Padding with four dots keeps Substring in range even for a one-letter name.
                    // Only a random prefix of 1 to 3 characters stays visible before the "...".
                    return (name+"....").Substring(0,Engine.Rand.Rnd(1,3))+"...";

                case "a name":
                case "last name":
                case "surname":
                    return surname + (mode == Gen ? "'s" : string.Empty);

                case "name":
                case "long name":
                    return name + " " + surname + (mode == Gen ? "'s" : string.Empty);

                case "short name":
                    return (male ? "Mr " : "Mrs ") + surname + (mode == Gen ? "'s" : string.Empty);

                case "initials":
                    // Engine.Rand.Chance(1) picks the order at random. Name and surname must be
                    // non-empty, or indexing [0] throws.
                    return ((Engine.Rand.Chance(1)) ? (name[0] + surname[0].ToString()) : (surname[0] + name[0].ToString())) + (mode == Gen ? "'s" : string.Empty);

                case "initial":
                    return ((Engine.Rand.Chance(1)) ? (name[0].ToString()) : (surname[0].ToString() )) + (mode == Gen ? "'s" : string.Empty);
            }
            // Any op not handled here, such as "id" or "public role", uses Role's formatting.
            return base.ToString(op, mode);
        }
        public override string ToString()
        {
            // The role type is added in parentheses only when it differs from the stored public
            // role.
            return name + " " + surname + ", " + PublicRole + (public_role != role ? " (" + role + ")" : string.Empty);
        }
        public override string ToShortString()
        {
            // Unlike the "short name" format, this checks the marriage: a man gets "Mr", a married
            // woman or a married neuter person gets "Mrs", and anyone else gets "Miss".
            return gender == 'm' ? ("Mr " + surname) : married != null ? ("Mrs " + surname) : "Miss " + surname;
        }
        /// <summary>
        /// Returns null both for an unknown id and for an element that is not a Person.
        /// </summary>
        public static new Person PersonFromId(string id)
        {
            PermanentElement p = ElementFromId(id);
            if (p == null || ! (p is Person)) return null;
            return p as Person;
        }
        /// <summary>
        /// After the base changes the gender detail, a new first name and surname are drawn to
        /// match it, as in the gender constructor.
        /// </summary>
        public override Role ResetGender(char gen)
        {
            base.ResetGender(gen);
            if (gender == 'm') name = Names.Male.Get(false).Capitalize();
            else name = Names.Female.Get(false).Capitalize();
            surname = Names.Surname.Get(false).Capitalize();
            return this;
        }
        /// <summary>
        /// Sets the given names directly, with no random draw and no call to the base ResetGender.
        /// </summary>
        public Person ResetGender(char gen, string f, string s)
        {
            name = f;
            surname = s;
            gender = gen;
            return this;
        }
        /// <summary>
        /// Both sides point at each other. If the other person is female she takes this surname;
        /// otherwise this person takes the other's surname.
        /// </summary>
        public void Marry(Person oth)
        {
            married = oth;
            oth.married = this;
            if (oth.gender == 'f') oth.surname = surname; // Normal
            else surname = oth.surname; // Inverted
        }
        /// <summary>
        /// Records the item as a boolean detail named by the identification string and set to true.
        /// </summary>
        public void Obtain(string identification)
        {
            this.SetDetailBool(identification, true);
        }
    }
}
