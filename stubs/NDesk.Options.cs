// Stand-in for the rest of the NDesk.Options option parser, which no package registry serves:
// only the types that OptionContext refers to, written from its calls.
namespace NDesk.Options {
	public class Option {
	}

	public class OptionSet {
	}

	public class OptionValueCollection {
		private OptionContext c;

		public OptionValueCollection (OptionContext c)
		{
			this.c = c;
		}
	}
}
