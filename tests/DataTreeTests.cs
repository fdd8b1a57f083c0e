using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belmebex.Base.Collections;
using Belmebex.Especs;
using Xunit;

namespace Belmebex.Tests
{
	public class DataTreeTests : IDisposable
	{
		private readonly string root = Path.Combine( Path.GetTempPath(), "DataTreeTests-" + Guid.NewGuid().ToString( "N" ) );

		// root: A/deep/{Target.txt, x.pdf}, b/, a.txt, c.DOC, d.pdf
		public DataTreeTests()
		{
			Directory.CreateDirectory( Path.Combine( root, "A", "deep" ) );
			Directory.CreateDirectory( Path.Combine( root, "b" ) );
			foreach ( string file in new[] { "A/deep/Target.txt", "A/deep/x.pdf", "a.txt", "c.DOC", "d.pdf" } )
				File.WriteAllText( Path.Combine( root, file ), "" );
		}

		public void Dispose()
		{
			Directory.Delete( root, true );
		}

		private static string[] Texts( DataTreeNodeCollection nodes )
		{
			return nodes.Cast<DataTreeNode>().Select( n => n.Text ).ToArray();
		}

		[Fact]
		public void DirectoryTreeListsDirectoriesFirstAndLoadsThemOnDemand()
		{
			var tree = new DirectoryTree( root, "txt; .DOC", false );

			Assert.Equal( new[] { "A", "b", "a.txt", "c.DOC" }, Texts( tree.Roots ) );
			Assert.False( tree.Roots[0].AreChildrenLoaded );
			Assert.Empty( tree.Roots[0].Children );

			tree.LoadChildren( tree.Roots[0], false );
			Assert.Equal( new[] { "deep" }, Texts( tree.Roots[0].Children ) );
			Assert.False( tree.Roots[0].Children[0].AreChildrenLoaded );
		}

		[Fact]
		public void RegexSearchLoadsUnloadedNodesAndSkipsFilteredFiles()
		{
			var tree = new DirectoryTree( root, "txt;doc", false );

			DataTreeNode found = tree.Roots.FindRegexTextMatch( "^TARGET\\." );

			Assert.NotNull( found );
			Assert.Same( found, tree.GetPathNode( "A/deep/Target.txt" ) );
			Assert.Null( tree.Roots.FindRegexTextMatch( "pdf$" ) );
		}

		[Fact]
		public async Task AsyncLoadOfAllNodesReportsProgressAndCompletes()
		{
			var tree = new DirectoryTree( root, "txt;doc", false );
			var progress = new ConcurrentDictionary<string, int>();
			var done = new ManualResetEventSlim();
			bool loadingBefore = false, loadingAfter = true;
			Exception error = new Exception();
			tree.BeforeLoadChildren += ( s, e ) => loadingBefore = tree.AreChildrenLoading;
			tree.LoadChildrenProgressChanged += ( s, e ) => progress[e.Parent.Text] = e.ProgressPercentage;
			tree.AfterLoadChildren += ( s, e ) => { loadingAfter = tree.AreChildrenLoading; error = e.Error; done.Set(); };

			await Task.Run( () => tree.LoadAllNodesAsync() );

			Assert.True( done.Wait( 5000 ) );
			Assert.True( loadingBefore );
			Assert.False( loadingAfter );
			Assert.Null( error );
			Assert.True( tree.Roots.GetDepthFirstEnumerator().All( n => n.AreChildrenLoaded ) );
			SpinWait.SpinUntil( () => progress.Count == 5, 5000 );
			var expected = new Dictionary<string, int> { { "deep", 25 }, { "A", 25 }, { "b", 50 }, { "a.txt", 75 }, { "c.DOC", 100 } };
			Assert.Equal( expected.OrderBy( p => p.Key ), progress.OrderBy( p => p.Key ) );
		}

		[Fact]
		public async Task RequestDuringLoadStartsAfterItCompletes()
		{
			var tree = new GatedTree();
			DataTreeNode a = tree.AddLazy( "a" ), b = tree.AddLazy( "b" );
			var log = new ConcurrentQueue<string>();
			var done = new CountdownEvent( 2 );
			tree.BeforeLoadChildren += ( s, e ) => log.Enqueue( "before " + e.Parents.Single().Text );
			tree.AfterLoadChildren += ( s, e ) => { log.Enqueue( "after " + e.Parents.Single().Text ); done.Signal(); };

			await Task.Run( () => tree.LoadChildrenAsync( a, false ) );
			Assert.True( tree.Entered.Wait( 5000 ) );
			tree.LoadChildrenAsync( b, false );
			tree.Release.Set();

			Assert.True( done.Wait( 5000 ) );
			Assert.Equal( new[] { "before a", "after a", "before b", "after b" }, log );
			Assert.Equal( new[] { "b.child" }, Texts( b.Children ) );
		}

		[Fact]
		public async Task CancelStopsAfterTheCurrentNodeAndDropsWaitingRequests()
		{
			var tree = new GatedTree();
			DataTreeNode a = tree.AddLazy( "a" ), b = tree.AddLazy( "b" ), c = tree.AddLazy( "c" );
			var done = new ManualResetEventSlim();
			var waitingStarted = new ManualResetEventSlim();
			Exception error = null;
			tree.BeforeLoadChildren += ( s, e ) => { if ( e.Parents.Contains( c ) ) waitingStarted.Set(); };
			tree.AfterLoadChildren += ( s, e ) => { error = e.Error; done.Set(); };

			await Task.Run( () => tree.LoadChildrenAsync( new[] { a, b }, false ) );
			Assert.True( tree.Entered.Wait( 5000 ) );
			tree.LoadChildrenAsync( c, false );
			tree.CancelChildLoadAsync();
			tree.Release.Set();

			Assert.True( done.Wait( 5000 ) );
			Assert.IsType<OperationCanceledException>( error );
			Assert.True( a.AreChildrenLoaded );
			Assert.False( b.AreChildrenLoaded );
			Assert.False( waitingStarted.Wait( 300 ) );
			Assert.False( tree.AreChildrenLoading );
		}

		[Fact]
		public void TreeDataGoesUnderItsParentPlacedFirstOrElseAtTheTop()
		{
			var tree = new GatedTree { RootNodeParentId = "0" };

			tree.AddTreeData( Tag( 2, 1 ), Tag( 1, 0 ), Tag( 0, 99 ), Tag( 3, 3 ), Tag( 2, 1 ) );
			tree.AddTreeData( Tag( 6, 3 ) );

			Assert.Equal( new[] { "1", "0", "3" }, Ids( tree.Roots ) );
			Assert.Equal( new[] { "2" }, Ids( tree.Roots[0].Children ) );
			Assert.Equal( new[] { "6" }, Ids( tree.Roots[2].Children ) );
		}

		[Fact]
		public void CheckedRaisesModifiedOnlyForAChangeInTheTree()
		{
			var tree = new DataTree();
			DataTreeNode node = tree.CreateNode( "n" );
			int modified = 0;
			tree.DataNodeModified += ( s, e ) => modified++;

			node.Checked = true;
			tree.Roots.Add( node );
			node.Checked = true;
			Assert.Equal( 0, modified );

			node.Checked = false;
			Assert.Equal( 1, modified );
		}

		[Fact]
		public void TitleTagCheckRespectsCheckedAndDisabledSiblings()
		{
			var tree = new MultiBaseDocTagTree( new BaseDocumentCollection() );
			DataTreeNode checkedTitle = AddTag( tree, 1, TagType.Title ), title = AddTag( tree, 2, TagType.Title ), plain = AddTag( tree, 3, TagType.None );
			checkedTitle.Checked = true;

			Assert.True( tree.CanCheckNode( title, true, false ) );
			Assert.False( tree.CanCheckNode( title, false, true ) );
			Assert.True( tree.CanCheckNode( plain, false, true ) );
			Assert.True( tree.CanCheckNode( checkedTitle, false, true ) );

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
			DataTreeNode node = tree.CreateNode( Tag( id, 0, type ) );
			tree.Roots.Add( node );
			return node;
		}

		private static string[] Ids( DataTreeNodeCollection nodes )
		{
			return nodes.Cast<DataTreeNode>().Select( n => ( (ITreeData) n.Data ).GetID() ).ToArray();
		}

		/// <summary>
		/// A tree whose LoadChildNodes waits for Release, then adds one child named after the node.
		/// </summary>
		private class GatedTree : DataTree
		{
			public readonly ManualResetEventSlim Entered = new ManualResetEventSlim();
			public readonly ManualResetEventSlim Release = new ManualResetEventSlim();

			public DataTreeNode AddLazy( string text )
			{
				DataTreeNode node = CreateNode( text );
				node.AreChildrenLoaded = false;
				Roots.Add( node );
				return node;
			}

			public void AddTreeData( params ITreeData[] items )
			{
				AddNodesFromTreeData( items );
			}

			protected override void LoadChildNodes( DataTreeNode node )
			{
				Entered.Set();
				Release.Wait( 5000 );
				node.Children.Add( CreateNode( node.Text + ".child" ) );
			}
		}
	}
}
