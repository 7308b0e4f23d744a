/*
 * Holds the state for one option being handled: the Option matched, the name and index it was
 * found under, and a value collection, all tied to the OptionSet given at construction.
 */
namespace NDesk.Options {
	public class OptionContext {
		private Option option;
		private string name;
		private int index;
		private OptionSet set;
		private OptionValueCollection c;
		
        public OptionContext (OptionSet set)
        {
        	this.set  = set;
        	// The value collection is created once and given this context; the set is fixed, while
        	// Option, OptionName and OptionIndex can be reassigned.
        	this.c    = new OptionValueCollection (this);
        }
		
		public Option Option {
        	get {return option;}
        	set {option = value;}
        }
        
        public string OptionName {
        	get {return name;}
        	set {name = value;}
        }
		
        public int OptionIndex {
        	get {return index;}
        	set {index = value;}
        }
        
        public OptionSet OptionSet {
        	get {return set;}
        }
        
        public OptionValueCollection OptionValues {
        	get {return c;}
        }
    }
}
