/*
 * Routes one frame of input, update and drawing through a list of UI panels whose last entry is
 * the input target. Update turns the first pressed game input into a button code and sends it as
 * an Input message to the last panel if that panel is flagged Active. It then updates every panel
 * flagged Show, in list order. Draw draws the Show panels in the same order. Active clears the
 * Active state of the other panels, moves the given panel to the end of the list and activates it,
 * which makes it the input target.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SymphonyEngine
{
	// ユーザーインターフェイスの管理
	public class UserInterfaceManager
	{
		// ユーザーインターフェイスの更新
		static public void Update( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore, InputManager inputManager, List<UserInterfaceBase> listUserInterface )
		{
			// 押下されたボタンの取得
			int button_pressed = -1;
			// Only the first matching button counts, in this order. Decide wins over the rest when
			// several are pressed in the same frame. The numbers are the panels' inputs: 0 up,
			// 1 down, 2 left, 3 right, 4 enter, 5 escape; no panel reads 6 and 7.
			if ( ( inputManager.GetStateDown() & (int)( GameInput.Decide ) ) != 0 )
			{
				button_pressed = 4;
			}
			else if ( ( inputManager.GetStateDown() & (int)( GameInput.Exit ) ) != 0 )
			{
				button_pressed = 5;
			}
			else if ( ( inputManager.GetStateDown() & (int)( GameInput.Menu ) ) != 0 )
			{
				button_pressed = 6;
			}
			else if ( ( inputManager.GetStateDown() & (int)( GameInput.Extra ) ) != 0 )
			{
				button_pressed = 7;
			}
			else if ( ( inputManager.GetStateDown() & (int)( GameInput.Left ) ) != 0 )
			{
				button_pressed = 2;
			}
			else if ( ( inputManager.GetStateDown() & (int)( GameInput.Right ) ) != 0 )
			{
				button_pressed = 3;
			}
			else if ( ( inputManager.GetStateDown() & (int)( GameInput.Up ) ) != 0 )
			{
				button_pressed = 0;
			}
			else if ( ( inputManager.GetStateDown() & (int)( GameInput.Down ) ) != 0 )
			{
				button_pressed = 1;
			}

			// ボタンが押下されていた場合は、アクティブなユーザーインターフェイスへ入力メッセージを送信
			if ( button_pressed != -1 )
			{
				// Only the last entry gets input, so if a button is pressed while the list is
				// empty, this index is -1 and throws.
				UserInterfaceBase active = listUserInterface[ listUserInterface.Count - 1 ];
				if ( ( active.status & UserInterfaceStatus.Active ) != 0 )
				{
					active.SendMessage( UserInterfaceMessage.Input, button_pressed, 0 );
				}
			}

			// ユーザーインターフェイスを管理するリストから、
			// 表示ステータスのユーザーインターフェイスを更新
			foreach ( UserInterfaceBase ui in listUserInterface )
			{
				// Show is checked separately from Active, so visible panels that are not active
				// still update every frame.
				if ( ( ui.status & UserInterfaceStatus.Show ) != 0 )
				{
					ui.Update( gameTime, graphics, content, soundBank, gameCore );
				}
			}
		}

		// ユーザーインターフェイスの描画
		static public void Draw( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore, List<UserInterfaceBase> listUserInterface )
		{
			// ユーザーインターフェイスを管理するリストから、
			// 表示ステータスのユーザーインターフェイスを描画
			foreach ( UserInterfaceBase ui in listUserInterface )
			{
				if ( ( ui.status & UserInterfaceStatus.Show ) != 0 )
				{
					ui.Draw( gameTime, graphics, content, soundBank, gameCore );
				}
			}
		}

		// ユーザーインターフェイスのアクティブステータス更新
		static public void Active( List<UserInterfaceBase> listUserInterface, UserInterfaceBase active )
		{
			// 他のアクティブなユーザーインターフェイスを非アクティブにする
			foreach ( UserInterfaceBase ui in listUserInterface )
			{
				if ( ( ui.status & UserInterfaceStatus.Active ) != 0 )
				{
					// This sends 0 to every panel that is active now, including the target panel
					// itself; the target is turned back on below.
					ui.SendMessage( UserInterfaceMessage.Active, 0, 0 );
				}
			}

			// 一旦消して、末尾に追加することにより アクティブなものを常に後ろに持ってくる
			listUserInterface.Remove( active );
			// Remove drops only the first occurrence of the panel. If the panel was not in the
			// list, Remove does nothing and Add still appends it.
			listUserInterface.Add( active );

			// The activation message is sent after the move, so the panel is already last when it
			// handles it.
			active.SendMessage( UserInterfaceMessage.Active, 1, 0 );
		}
	}
}
