/*
 * Runs the XNA game loop and hands each lifecycle step to a GameCore, which is built with the
 * graphics manager, a second ContentManager and the game itself. Initialize, Update, Draw and
 * OnExiting call GameCore before the base Game method, and the content load and unload steps
 * forward to GameCore's graphics-content methods. The game exits when GameCore's Update returns
 * Exit.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SymphonyEngine;

namespace BelbeRex
{
	/// <summary>
	/// これは、メインのゲーム クラスの型です。
	/// </summary>
	public class Game1 : Microsoft.Xna.Framework.Game
	{
		GraphicsDeviceManager graphics;
		SpriteBatch spriteBatch;
		ContentManager content;
		GameCore gameCore;

		public Game1()
		{
			graphics = new GraphicsDeviceManager( this );
			Content.RootDirectory = "Content";
			// This ContentManager is separate from the game's Content property, and its root
			// directory is not set here.
			content = new ContentManager( Services );
			gameCore = new GameCore( graphics, content, this );
		}

		/// <summary>
		/// ゲームを実行する前の必要な初期化を実行できます。
		/// 関連のないコンポーネントをここで照会して初期化したり、
		/// 必要なグラフィック以外のコンテンツをロードしたりします。
		/// </summary>
		protected override void Initialize()
		{
			// GameCore initializes first because base.Initialize is what triggers LoadContent, so
			// GameCore is ready before its graphics content loads.
			gameCore.Initialize();
			base.Initialize();
		}

		/// <summary>
		/// LoadContent が呼び出されるのは、グラフィック コンテンツを一度ロードしなければならない場合です。
		/// 一般的にこのため、当メソッドにコードを入力すると、全グラフィックコンテンツをロードできます。
		/// </summary>
		protected override void LoadContent()
		{
			// スプライト バッチを作成します。
			spriteBatch = new SpriteBatch( GraphicsDevice );

			gameCore.LoadGraphicsContent( true );
		}

		/// <summary>
		/// UnloadContent は、ゲームのグラフィック コンテンツをアンロードする時に呼び出されます。
		/// </summary>
		protected override void UnloadContent()
		{
			gameCore.UnloadGraphicsContent( true );
		}

		/// <summary>
		/// 世界の論理演算を管理するために使います。衝突検出、ゲームロジック、プレイヤー
		/// の入力を確かめてください。
		/// </summary>
		/// <param name="gameTime">ゲームの時間サンプルに関する情報を提供します。</param>
		protected override void Update( GameTime gameTime )
		{
			// ゲームの状態を更新
			if ( gameCore.Update( gameTime ) == GameCoreReturnVal.Exit )
			{
				// Exit only requests shutdown, so base.Update still runs for this frame.
				Exit();
			}

			base.Update( gameTime );
		}

		/// <summary>
		/// これは、ゲームが自分自身をレンダリングする時に、呼び出されます。
		/// </summary>
		/// <param name="gameTime">ゲームの時間サンプルに関する情報を提供します。</param>
		protected override void Draw( GameTime gameTime )
		{
			// The whole back buffer is cleared before GameCore draws, so any area GameCore leaves
			// undrawn shows this color.
			GraphicsDevice.Clear( Color.CornflowerBlue );

			// ゲームの状態を描画
			gameCore.Draw( gameTime );

			base.Draw( gameTime );
		}

		protected override void OnExiting( Object sender, EventArgs args )
		{
			// GameCore is told first, before the base method raises the Exiting event.
			gameCore.OnExiting( sender, args );
			base.OnExiting( sender, args );
		}
	}
}
