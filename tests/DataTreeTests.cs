/*
 * Builds a tag tree of three root nodes, two title tags and one plain tag, and checks the answers
 * of CanCheckNode for a title node as a sibling title node is checked, disabled and then joined by
 * the node's own check.
 */
using Belmebex.Base.Collections;
using Belmebex.Especs;
using Xunit;

namespace Belmebex.Tests
{
	public class DataTreeTests
	{
		[Fact]
		public void TitleTagCheckRespectsCheckedAndDisabledSiblings()
		{
			var tree = new MultiBaseDocTagTree( new BaseDocumentCollection() );
			DataTreeNode checkedTitle = AddTag( tree, 1, TagType.Title ), title = AddTag( tree, 2, TagType.Title ), plain = AddTag( tree, 3, TagType.None );
			checkedTitle.Checked = true;

			// With checkedTitle checked and enabled, title passes with (true, false) but fails
			// with (false, true), while plain and checkedTitle pass with (false, true).
			Assert.True( tree.CanCheckNode( title, true, false ) );
			Assert.False( tree.CanCheckNode( title, false, true ) );
			Assert.True( tree.CanCheckNode( plain, false, true ) );
			Assert.True( tree.CanCheckNode( checkedTitle, false, true ) );

			// Once the checked sibling is disabled, both title nodes fail with (true, false) until
			// title itself is checked.
			checkedTitle.Enabled = false;
			Assert.False( tree.CanCheckNode( title, true, false ) );
			Assert.False( tree.CanCheckNode( checkedTitle, true, false ) );
			title.Checked = true;
			Assert.True( tree.CanCheckNode( title, true, false ) );
		}

		private static BaseDocumentTag Tag( int id, int parentId, TagType type = TagType.None )
		{
			return new BaseDocumentTag( null, id, parentId, type, id, "t" + id, "", "" );
		}

		private static DataTreeNode AddTag( DataTree tree, int id, TagType type )
		{
			// Each tag gets parent id 0 and its node is added to Roots, so all three nodes are
			// siblings at the top level.
			DataTreeNode node = tree.CreateNode( Tag( id, 0, type ) );
			tree.Roots.Add( node );
			return node;
		}
	}
}
