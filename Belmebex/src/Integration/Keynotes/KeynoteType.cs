/*
 * Lists keynote kinds, where SectionKeynote is 0, the default.
 */
using Belmebex.Especs.Projects;

namespace Belmebex.Integration.Keynotes {
	public enum KeynoteType {
		SectionKeynote,
		AnnotationKeynote
	}
}
