/*
 * Describes one place of the city and registers itself in Adventure.Rooms under its name as soon
 * as it is constructed. Reveal marks the room known and also its outside room, when one is set.
 */
using System.Collections.Generic;

namespace Game {
    // a place of the city: a street, a public place, or somebody's place
    class Room {

        public string name;
        public Room outside, area;
        public List<Room> exits = new List<Room>();
        public Actor owner;

        public bool known, street, nothing, smplonly, seen, locked, incognito, haskey, hotel;
        public int searched, buy = 1, slots = 3;
        public string lockers, clues, samples, special, auto, caught, landlord;
        public int picklock, picklockt, window, fireescape, roof, bribe, shootlock;
        public float ambcity, ambdocks, ambrailway;

        public Room(string name) {
            this.name = name;
            Adventure.Rooms[name] = this;
        }

        public bool ownerhome {
            // True only when an owner is set and that actor's at field is this very room. A room
            // without an owner never counts as the owner's home.
            get { return owner != null && owner.at == this; }
        }

        public void Reveal() {
            known = true;
            if(outside != null)
                outside.known = true;
        }
    }
}
