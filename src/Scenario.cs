/*
 * Interprets a line-based scenario script in which each line is a comma-separated command, running
 * one command after another inside Update until a command needs time: a picture fade, a text
 * reveal, a timed wait, a key press, a choice menu or an extension callback. The status field
 * picks which Process method handles the next step. A method that returns false keeps the loop
 * going within the same frame, and one that returns true ends the frame. The waiting states share
 * the frame and frameCnt counters, and Draw reads them to work out fade alpha, how much text is
 * revealed and when the page icon blinks. Initialize must run before Update or Draw, and textures
 * must be registered after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SymphonyEngine
{
	/// <summary>
	/// Holds all interpreter state. Calling Initialize again resets everything it touches, so the
	/// same instance can start another script.
	/// </summary>
	public class Scenario
	{
		// コマンド拡張用
		public delegate bool ScenarioExpansionCommand( string command, string param );

		// シナリオの制御用リスト
		List<string> script = new List<string>();								// スクリプトのリスト

		// マネージャ等
		public InputManager inputManager;										// 入力管理
		/// <summary>
		/// Also used by Message, the menu callback, which has no parameters of its own for audio;
		/// this is why Update stores the managers it receives.
		/// </summary>
		public AudioManager audioManager;										// サウンド管理

		// 共有メモリの定義
		ScenarioImageFadeMode imageFadeMode = ScenarioImageFadeMode.Sequential;	// 画像のフェードモードの管理
		/// <summary>
		/// Four picture layers, selected by the image command's third field, so that field must be
		/// 0 to 3. An emptied layer has status None and the name "null".
		/// </summary>
		ScenarioImage[] image = new ScenarioImage[ 4 ];							// 画像のフェード管理
		/// <summary>
		/// In cross mode, holds each layer's outgoing picture at full opacity beneath the incoming
		/// one. ProcessImage clears all of them when a fade finishes.
		/// </summary>
		ScenarioImage[] imageTmp = new ScenarioImage[ 4 ];						// 画像のフェード管理（クロスフェード用）
		/// <summary>
		/// Eight numbered-voice counters, indexed 0 to 7 by setconsecutivevoice and
		/// consecutivevoice.
		/// </summary>
		ScenarioConsecutiveVoice[] consecutiveVoice = new ScenarioConsecutiveVoice[ 8 ];// 連続音声再生管理
		/// <summary>
		/// Filled by selectitem lines and kept until selectclear or Initialize. EnterStatusSelect
		/// builds the menu from it, and Message looks up the chosen row's label in it.
		/// </summary>
		List<ScenarioSelect> select = new List<ScenarioSelect>();				// 選択肢管理
		/// <summary>
		/// Sixteen script variables, written $0 to $15 in scripts; reachable from outside through
		/// GetMemoryData and SetMemoryData.
		/// </summary>
		int[] memory = new int[ 16 ];											// メモリ

		// シナリオの状態
		int scriptPtr;						// 現在位置のスクリプトポインタ
		/// <summary>
		/// Length in frames of the current fade, text reveal or wait. During waitkeypress it is 60
		/// and sets the period of the icon blink instead.
		/// </summary>
		int frame;							// 現在位置のフレーム数（ステータス用）
		/// <summary>
		/// Counts up from 0 to frame, and Draw divides it by frame to get progress. During
		/// waitkeypress, DrawText advances it rather than Update.
		/// </summary>
		int frameCnt;						// 現在状態のフレームカウント（ステータス用）
		/// <summary>
		/// Selects the handler Update calls; it is changed only through the EnterStatus methods.
		/// </summary>
		ScenarioStatus status;				// シナリオの状態
		/// <summary>
		/// Called while status is ExpansionCommand; when null, those lines finish at once.
		/// </summary>
		ScenarioExpansionCommand expansionCommand = null;	// シナリオ拡張用コマンド
		/// <summary>
		/// Collects the rows added by text commands and the position set by textdisplay.
		/// </summary>
		ScenarioText text;					// テキスト描画用
		/// <summary>
		/// Read when a textend line runs, so a change affects the next reveal and not one already
		/// in progress.
		/// </summary>
		ScenarioTextSpeed textSpeed = ScenarioTextSpeed.Normal;		// テキストスピード
		/// <summary>
		/// Read by EnterStatusImage at the start of each fade.
		/// </summary>
		ScenarioImageFadeSpeed imageFadeSpeed = ScenarioImageFadeSpeed.Normal;	// 画像フェードスピード
		/// <summary>
		/// Remembers the current bgm and voice names, so a repeated name is not restarted and the
		/// previous track can be stopped.
		/// </summary>
		ScenarioSound sound;				// サウンド管理
		/// <summary>
		/// Name and argument of the pending expansioncommand line, handed to the delegate every
		/// frame until it returns true.
		/// </summary>
		ScenarioExpansionCommandData expansionCommandData;	// 拡張コマンド用共有メモリ

		// ユーザインターフェイス
		List<UserInterfaceBase> userinterfaceList = new List<UserInterfaceBase>();
		/// <summary>
		/// Routes the choice menu's messages to Message.
		/// </summary>
		UserInterfaceBridge uiBridge;
		/// <summary>
		/// The choice menu and the only entry in userinterfaceList. It stays hidden until a select
		/// line shows it.
		/// </summary>
		UserInterfaceList uiSelect;										// 選択肢リスト

		// 描画用パラメータ
		Dictionary<string, Texture2D> imageTexture = new Dictionary<string, Texture2D>();
		/// <summary>
		/// Tint shared by every sprite Scenario draws; only its alpha changes between draws.
		/// </summary>
		Color colorImage = new Color( 1f, 1f, 1f, 1f );

		/// <summary>
		/// Does no setup. Initialize must run first, since text's list stays null until then.
		/// </summary>
		public Scenario()
		{
		}

		// 初期化
		public void Initialize( List<string> script )
		{
			// Execution starts at index 0 of the list passed in.
			scriptPtr = 0;
			this.script = script;

			// 共有メモリの初期化
			frame = 0;
			frameCnt = 0;
			status = ScenarioStatus.Command;
			expansionCommand = null;
			// Each struct Initialize restores starting values; text gets a new empty list.
			text.Initialize();
			sound.Initialize();
			expansionCommandData.Initialize();
			for ( int i = 0; i < image.Length; i++ )
			{
				image[ i ].Initialize();
			}
			for ( int i = 0; i < imageTmp.Length; i++ )
			{
				imageTmp[ i ].Initialize();
			}
			for ( int i = 0; i < consecutiveVoice.Length; i++ )
			{
				consecutiveVoice[ i ].Initialize();
			}
			for ( int i = 0; i < memory.Length; i++ )
			{
				memory[ i ] = 0;
			}
			select.Clear();
			// Removes every texture added through SetTexture, so SetTexture calls must come after
			// Initialize.
			imageTexture.Clear();
			colorImage.R = 255;
			colorImage.G = 255;
			colorImage.B = 255;
			colorImage.A = 255;

			// ユーザインターフェイスの初期化
			userinterfaceList.Clear();
			// A new bridge and menu replace the previous ones on every Initialize.
			uiBridge = new UserInterfaceBridge( Message );
			uiSelect = new UserInterfaceList();
			uiSelect.SetOwner( uiBridge );
			uiSelect.SetStatus( UserInterfaceStatus.None );
			uiSelect.SetTextAlign( UserInterfaceList.TextAlign.Center );
			uiSelect.SetTextMode( UserInterfaceList.TextMode.FontDictionary );
			// Zero-size until EnterStatusSelect sizes it for the number of choices.
			uiSelect.SetRect( 0, 0, 0, 0 );
			userinterfaceList.Add( uiSelect );
		}

		// シナリオ実行の更新処理
		public ScenarioReturnVal Update( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore, InputManager inputManager, AudioManager audioManager )
		{
			// false means the current state finished and another step should run this frame. The
			// loop repeats until a handler returns true, so a run of plain commands executes
			// within a single Update.
			bool process = true;
			this.inputManager = inputManager;
			this.audioManager = audioManager;
			do
			{
				// Checked before every step, so reaching the end by stepping forward or through
				// trialend's jump ends the scenario. It keeps returning Terminate on later calls
				// until Initialize resets the pointer.
				if ( scriptPtr == script.Count )
				{
					return ScenarioReturnVal.Terminate;
				}
				switch ( status )
				{
					case ScenarioStatus.Command:
						process = ProcessCommand( inputManager, audioManager );
						break;
					case ScenarioStatus.Image:
						process = ProcessImage( inputManager, audioManager );
						break;
					case ScenarioStatus.Text:
						process = ProcessText( inputManager, audioManager );
						break;
					case ScenarioStatus.Waittime:
						process = ProcessWaittime( inputManager, audioManager );
						break;
					case ScenarioStatus.Waitkeypress:
						process = ProcessWaitkeypress( inputManager, audioManager );
						break;
					case ScenarioStatus.Select:
						process = ProcessSelect( gameTime, graphics, content, soundBank, gameCore, inputManager, audioManager );
						break;
					case ScenarioStatus.TrialEnd:
						process = ProcessTrialEnd( inputManager, audioManager );
						break;
					case ScenarioStatus.ExpansionCommand:
						process = ProcessExpansionCommand( inputManager, audioManager );
						break;
				}
			} while ( process == false );

			// Reached only after a handler has ended the frame.
			return ScenarioReturnVal.None;
		}

		// シナリオ実行の描画処理
		public void Draw( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore )
		{
			// The order sets the layering: pictures first, text over them, then the choice menu on
			// top.
			DrawImage( gameTime, graphics, content, soundBank, gameCore );
			DrawText( gameTime, graphics, content, soundBank, gameCore );
			UserInterfaceManager.Draw( gameTime, graphics, content, soundBank, gameCore, userinterfaceList );
		}

		// 共有テクスチャの設定
		public void SetTexture( string name, Texture2D texture )
		{
			// Replaces any texture already under that name. The key must match an image line's
			// name exactly, because DrawImage reads the dictionary with its indexer, which throws
			// on a missing key.
			imageTexture[ name ] = texture;
		}

		// 拡張コマンドの設定
		public void SetExpansionCommand( ScenarioExpansionCommand expansionCommand )
		{
			// Set this after Initialize, because Initialize resets it to null.
			this.expansionCommand = expansionCommand;
		}

		// テキストスピードの設定
		public void SetTextSpeed( ScenarioTextSpeed textSpeed )
		{
			this.textSpeed = textSpeed;
		}

		// 画像フェードスピードの設定
		public void SetImageFadeSpeed( ScenarioImageFadeSpeed imageFadeSpeed )
		{
			this.imageFadeSpeed = imageFadeSpeed;
		}

		// 共有メモリの設定
		public int SetMemoryData( int index, int param )
		{
			// Returns the value it replaces; index must be 0 to 15.
			int backup = memory[ index ];
			memory[ index ] = param;
			return backup;
		}

		// 共有メモリの取得
		public int GetMemoryData( int index )
		{
			return memory[ index ];
		}

		// コマンド実行処理
		bool ProcessCommand( InputManager inputManager, AudioManager audioManager )
		{
			// コマンド文字列を配列へ分割
			string[] buffer = script[ scriptPtr ].Split( ',' );

			// 各コマンド処理
			if ( buffer[ 0 ] == "image" )
			{
				string name = buffer[ 1 ];
				// The line reads image,name,layer,x,y,width,height. Every numeric field is parsed
				// even when the picture stays the same.
				int index = int.Parse( buffer[ 2 ] );
				int x = int.Parse( buffer[ 3 ] );
				int y = int.Parse( buffer[ 4 ] );
				int width = int.Parse( buffer[ 5 ] );
				int height = int.Parse( buffer[ 6 ] );
				// Sequential mode fades the old picture out before the new one fades in. Pointer
				// not advanced on fade-out, so this same line runs again once the layer is None
				// and then starts the fade-in.
				if ( imageFadeMode == ScenarioImageFadeMode.Sequential )
				{
					// A name equal to the layer's current one just advances. For example, after
					// image,null fades a picture out, the rerun finds the emptied layer also named
					// "null" and steps on, which clears the layer.
					if ( name == image[ index ].name )
					{
						scriptPtr++;
					}
					else if ( image[ index ].status == ScenarioImageStatus.Show )
					{
						image[ index ].status = ScenarioImageStatus.Fadeout;
						EnterStatusImage();
					}
					else if ( image[ index ].status == ScenarioImageStatus.None )
					{
						image[ index ].status = ScenarioImageStatus.Fadein;
						image[ index ].name = name;
						image[ index ].x = x;
						image[ index ].y = y;
						image[ index ].width = width;
						image[ index ].height = height;
						EnterStatusImage();
						scriptPtr++;
					}
				}
				else if ( imageFadeMode == ScenarioImageFadeMode.Cross )
				{
					// Unlike sequential mode, cross mode always advances as soon as a fade starts,
					// because the new picture is placed at once.
					if ( name == image[ index ].name )
					{
						scriptPtr++;
					}
					else if ( image[ index ].status == ScenarioImageStatus.Show )
					{
						// The name null only fades the current picture out, and nothing is copied
						// to imageTmp.
						if ( name == "null" )
						{
							image[ index ].status = ScenarioImageStatus.Fadeout;
						}
						else
						{
							// The old picture is copied so it stays fully visible underneath while
							// the new one fades in over it.
							imageTmp[ index ].status = ScenarioImageStatus.Show;
							imageTmp[ index ].name = image[ index ].name;
							imageTmp[ index ].x = image[ index ].x;
							imageTmp[ index ].y = image[ index ].y;
							imageTmp[ index ].width = image[ index ].width;
							imageTmp[ index ].height = image[ index ].height;

							image[ index ].status = ScenarioImageStatus.Fadein;
							image[ index ].name = name;
							image[ index ].x = x;
							image[ index ].y = y;
							image[ index ].width = width;
							image[ index ].height = height;
						}
						EnterStatusImage();
						scriptPtr++;
					}
					else if ( image[ index ].status == ScenarioImageStatus.None )
					{
						image[ index ].status = ScenarioImageStatus.Fadein;
						image[ index ].name = name;
						image[ index ].x = x;
						image[ index ].y = y;
						image[ index ].width = width;
						image[ index ].height = height;
						EnterStatusImage();
						scriptPtr++;
					}
				}
			}
			else if ( buffer[ 0 ] == "imagefademode" )
			{
				// An unknown mode name leaves the mode unchanged, and the line is still consumed.
				string mode = buffer[ 1 ];
				if ( mode == "sequential" )
				{
					imageFadeMode = ScenarioImageFadeMode.Sequential;
				}
				else if ( mode == "cross" )
				{
					imageFadeMode = ScenarioImageFadeMode.Cross;
				}
				scriptPtr++;
			}
			else if ( buffer[ 0 ] == "label" )
			{
				// Labels are only markers; GetScenarioPointer searches for them.
				scriptPtr++;
			}
			else if ( buffer[ 0 ] == "jump" )
			{
				// A label that is not found falls through to the next line instead of failing.
				int jump = GetScenarioPointer( buffer[ 1 ] );
				if ( jump == -1 )
				{
					scriptPtr++;
				}
				else
				{
					scriptPtr = jump;
				}
			}
			else if ( buffer[ 0 ] == "textdisplay" )
			{
				int x = int.Parse( buffer[ 1 ] );
				int y = int.Parse( buffer[ 2 ] );
				// Sets the top-left position of the first text row; later rows go below it.
				text.x = x;
				text.y = y;
				scriptPtr++;
			}
			else if ( buffer[ 0 ] == "textclear" )
			{
				TextClear();
				scriptPtr++;
			}
			else if ( buffer[ 0 ] == "textbegin" )
			{
				// Has the same effect as textclear: it empties the rows and the character total.
				TextClear();
				scriptPtr++;
			}
			else if ( buffer[ 0 ] == "textend" )
			{
				// The speed is applied here. With textend,60, Normal reveals over 60 frames, Fast
				// over 30, and None shows everything at once. Odd values round down, so 45 under
				// Fast becomes 22.
				int waittime = int.Parse( buffer[ 1 ] );
				if ( textSpeed == ScenarioTextSpeed.None )
				{
					frame = 0;
				}
				else if ( textSpeed == ScenarioTextSpeed.Normal )
				{
					frame = waittime;
				}
				else if ( textSpeed == ScenarioTextSpeed.Fast )
				{
					frame = waittime / 2;
				}
				frameCnt = 0;
				EnterStatusText();
				// The pointer moves past textend before the reveal starts, so ProcessText never
				// advances it.
				scriptPtr++;
			}
			else if ( buffer[ 0 ] == "text" )
			{
				string text = buffer[ 1 ];
				// Each text line becomes one display row, and length keeps the running total of
				// characters across all rows for the reveal.
				this.text.text.Add( text );
				this.text.length += text.Length;
				scriptPtr++;
			}
			else if ( buffer[ 0 ] == "bgm" )
			{
				string name = buffer[ 1 ];
				// A repeated name leaves the track playing. The name null stops the current track
				// without starting another.
				if ( sound.bgm != name )
				{
					if ( sound.bgm != "null" )
					{
						audioManager.RequestStop( sound.bgm );
					}
					if ( name != "null" )
					{
						audioManager.RequestPlay( name );
					}
					sound.bgm = name;
				}
				scriptPtr++;
				// Returning true ends the frame, so each Update runs at most one bgm or voice
				// line.
				return true;
			}
			else if ( buffer[ 0 ] == "voice" )
			{
				string name = buffer[ 1 ];
				if ( sound.voice != name )
				{
					if ( sound.voice != "null" )
					{
						audioManager.RequestStop( sound.voice );
					}
					if ( name != "null" )
					{
						audioManager.RequestPlay( name );
					}
					sound.voice = name;
				}
				scriptPtr++;
				return true;
			}
			else if ( buffer[ 0 ] == "setconsecutivevoice" )
			{
				int index = int.Parse( buffer[ 1 ] );
				// Sets the filename prefix and the next number for that counter.
				consecutiveVoice[ index ].header = buffer[ 2 ];
				consecutiveVoice[ index ].number = int.Parse( buffer[ 3 ] );
				scriptPtr++;
			}
			else if ( buffer[ 0 ] == "consecutivevoice" )
			{
				int index = int.Parse( buffer[ 1 ] );
				// The number is zero-padded to four digits, so header v with number 7 gives v0007.
				// The counter then moves to 8 whether or not a voice is requested.
				string name = consecutiveVoice[ index ].header + consecutiveVoice[ index ].number.ToString( "D4" );
				consecutiveVoice[ index ].number++;
				// Unlike the voice command, this one does not end the frame, and sound.voice
				// changes only when a voice is actually requested.
				if ( sound.voice != name )
				{
					if ( sound.voice != "null" )
					{
						audioManager.RequestStop( sound.voice );
					}
					if ( name != "null" )
					{
						audioManager.RequestPlay( name );
						sound.voice = name;
					}
				}
				scriptPtr++;
			}
			else if ( buffer[ 0 ] == "se" )
			{
				// Sound effects are not tracked, so the same effect can be requested again and
				// again.
				string name = buffer[ 1 ];
				if ( name != "null" )
				{
					audioManager.RequestPlay( name );
				}
				scriptPtr++;
			}
			else if ( buffer[ 0 ] == "waittime" )
			{
				// The pointer stays on this line, and ProcessWaittime advances it when the wait
				// ends. waittime,30 holds the scenario for 31 Update calls, counting the one that
				// reads the line.
				int waittime = int.Parse( buffer[ 1 ] );
				frame = waittime;
				frameCnt = 0;
				EnterStatusWaittime();
			}
			else if ( buffer[ 0 ] == "waitkeypress" )
			{
				// The pointer stays here until ProcessWaitkeypress sees the decide input.
				EnterStatusWaitkeypress();
			}
			else if ( buffer[ 0 ] == "trialend" )
			{
				// Because ProcessCommand returns false, ProcessTrialEnd handles this within the
				// same Update.
				EnterStatusTrialEnd();
			}
			else if ( buffer[ 0 ] == "selectclear" )
			{
				select.Clear();
				scriptPtr++;
			}
			else if ( buffer[ 0 ] == "selectitem" )
			{
				// The jump field holds a label name that is only looked up when the choice is
				// made, so the label may come later in the script.
				ScenarioSelect temp;
				temp.caption = buffer[ 1 ];
				temp.jump = buffer[ 2 ];
				select.Add( temp );
				scriptPtr++;
			}
			else if ( buffer[ 0 ] == "select" )
			{
				// The pointer stays on the select line, and Message moves it once a row is chosen.
				EnterStatusSelect();
			}
			else if ( buffer[ 0 ] == "set" )
			{
				// The target must be a $ variable, so set,$3,$1 copies memory[1] into memory[3].
				// Any other target skips the line with no change.
				if ( buffer[ 1 ][ 0 ] == '$' )
				{
					int param2 = ParseParameter( buffer[ 2 ] );
					int memory_ptr = int.Parse( buffer[ 1 ].Substring( 1 ) );
					memory[ memory_ptr ] = param2;
				}
				scriptPtr++;
			}
			else if ( buffer[ 0 ] == "add" )
			{
				if ( buffer[ 1 ][ 0 ] == '$' )
				{
					// The sources may be literals or variables, so add,$2,$2,1 increments
					// memory[2].
					int param2 = ParseParameter( buffer[ 2 ] );
					int param3 = ParseParameter( buffer[ 3 ] );
					int memory_ptr = int.Parse( buffer[ 1 ].Substring( 1 ) );
					memory[ memory_ptr ] = param2 + param3;
				}
				scriptPtr++;
			}
			else if ( buffer[ 0 ] == "sub" )
			{
				if ( buffer[ 1 ][ 0 ] == '$' )
				{
					int param2 = ParseParameter( buffer[ 2 ] );
					int param3 = ParseParameter( buffer[ 3 ] );
					int memory_ptr = int.Parse( buffer[ 1 ].Substring( 1 ) );
					memory[ memory_ptr ] = param2 - param3;
				}
				scriptPtr++;
			}
			else if ( buffer[ 0 ] == "mul" )
			{
				if ( buffer[ 1 ][ 0 ] == '$' )
				{
					int param2 = ParseParameter( buffer[ 2 ] );
					int param3 = ParseParameter( buffer[ 3 ] );
					int memory_ptr = int.Parse( buffer[ 1 ].Substring( 1 ) );
					memory[ memory_ptr ] = param2 * param3;
				}
				scriptPtr++;
			}
			else if ( buffer[ 0 ] == "div" )
			{
				if ( buffer[ 1 ][ 0 ] == '$' )
				{
					int param2 = ParseParameter( buffer[ 2 ] );
					int param3 = ParseParameter( buffer[ 3 ] );
					int memory_ptr = int.Parse( buffer[ 1 ].Substring( 1 ) );
					// Integer division truncates toward zero: 7 and 2 give 3, and -7 and 2 give
					// -3. A zero divisor throws DivideByZeroException.
					memory[ memory_ptr ] = param2 / param3;
				}
				scriptPtr++;
			}
			else if ( buffer[ 0 ] == "equal" )
			{
				// Compares two operands, each a literal or a $ variable, and jumps to the label in
				// the fourth field when the test holds. less,$0,3,loop keeps jumping while
				// memory[0] is below 3.
				int param1 = ParseParameter( buffer[ 1 ] );
				int param2 = ParseParameter( buffer[ 2 ] );
				if ( param1 == param2 )
				{
					int jump = GetScenarioPointer( buffer[ 3 ] );
					if ( jump == -1 )
					{
						scriptPtr++;
					}
					else
					{
						scriptPtr = jump;
					}
				}
				else
				{
					scriptPtr++;
				}
			}
			else if ( buffer[ 0 ] == "notequal" )
			{
				int param1 = ParseParameter( buffer[ 1 ] );
				int param2 = ParseParameter( buffer[ 2 ] );
				if ( param1 != param2 )
				{
					int jump = GetScenarioPointer( buffer[ 3 ] );
					if ( jump == -1 )
					{
						scriptPtr++;
					}
					else
					{
						scriptPtr = jump;
					}
				}
				else
				{
					scriptPtr++;
				}
			}
			else if ( buffer[ 0 ] == "less" )
			{
				int param1 = ParseParameter( buffer[ 1 ] );
				int param2 = ParseParameter( buffer[ 2 ] );
				if ( param1 < param2 )
				{
					int jump = GetScenarioPointer( buffer[ 3 ] );
					if ( jump == -1 )
					{
						scriptPtr++;
					}
					else
					{
						scriptPtr = jump;
					}
				}
				else
				{
					scriptPtr++;
				}
			}
			else if ( buffer[ 0 ] == "lessequal" )
			{
				int param1 = ParseParameter( buffer[ 1 ] );
				int param2 = ParseParameter( buffer[ 2 ] );
				if ( param1 <= param2 )
				{
					int jump = GetScenarioPointer( buffer[ 3 ] );
					if ( jump == -1 )
					{
						scriptPtr++;
					}
					else
					{
						scriptPtr = jump;
					}
				}
				else
				{
					scriptPtr++;
				}
			}
			else if ( buffer[ 0 ] == "more" )
			{
				int param1 = ParseParameter( buffer[ 1 ] );
				int param2 = ParseParameter( buffer[ 2 ] );
				if ( param1 > param2 )
				{
					int jump = GetScenarioPointer( buffer[ 3 ] );
					if ( jump == -1 )
					{
						scriptPtr++;
					}
					else
					{
						scriptPtr = jump;
					}
				}
				else
				{
					scriptPtr++;
				}
			}
			else if ( buffer[ 0 ] == "moreequal" )
			{
				int param1 = ParseParameter( buffer[ 1 ] );
				int param2 = ParseParameter( buffer[ 2 ] );
				if ( param1 >= param2 )
				{
					int jump = GetScenarioPointer( buffer[ 3 ] );
					if ( jump == -1 )
					{
						scriptPtr++;
					}
					else
					{
						scriptPtr = jump;
					}
				}
				else
				{
					scriptPtr++;
				}
			}
			else if ( buffer[ 0 ] == "expansioncommand" )
			{
				// The line reads expansioncommand,name,argument. Since the line is split on
				// commas, the argument cannot itself contain a comma.
				expansionCommandData.command = buffer[ 1 ];
				expansionCommandData.param = buffer[ 2 ];
				EnterStatusExpansionCommand();
			}
			else
			{
				// 未知のコマンド（空行・コメント行など）は読み飛ばす
				scriptPtr++;
			}
			// Most commands end here with false, so the loop reads the next line within the same
			// frame.
			return false;
		}

		// 画像管理
		bool ProcessImage( InputManager inputManager, AudioManager audioManager )
		{
			bool process = false;
			// Every fading layer shares this one counter, so all fades started by the same command
			// finish together.
			if ( frameCnt == frame )
			{
				// At the end of a fade, fading-in layers become Show, faded-out layers are emptied
				// and every cross-fade copy is dropped. Returning false lets the next line run in
				// this same frame.
				for ( int i = 0; i < image.Length; i++ )
				{
					if ( image[ i ].status == ScenarioImageStatus.Fadein )
					{
						image[ i ].status = ScenarioImageStatus.Show;
					}
					if ( image[ i ].status == ScenarioImageStatus.Fadeout )
					{
						image[ i ].Initialize();
					}
					imageTmp[ i ].Initialize();
				}
				EnterStatusCommand();
				process = false;
			}
			else
			{
				// With frame 30, this branch ends 30 frames before the branch above completes the
				// fade.
				frameCnt++;
				process = true;
			}
			return process;
		}

		// テキスト管理
		bool ProcessText( InputManager inputManager, AudioManager audioManager )
		{
			// The decide input skips straight to the end of the reveal, and the script continues
			// on the next Update.
			if ( inputManager.GetStateDown() == (int)GameInput.Decide )
			{
				frameCnt = frame;
			}

			if ( frameCnt == frame )
			{
				EnterStatusCommand();
			}
			else
			{
				frameCnt++;
			}
			return true;	// 次の wait 系がないからといって、次のシナリオへ突き抜けてはいけない
		}

		// waittime 管理
		bool ProcessWaittime( InputManager inputManager, AudioManager audioManager )
		{
			if ( frameCnt == frame )
			{
				EnterStatusCommand();
				// Waittime advances the pointer here because its command line did not.
				scriptPtr++;
			}
			else
			{
				frameCnt++;
			}
			return true;	// 次の wait 系がないからといって、次のシナリオへ突き抜けてはいけない
		}

		// waitkeypress 管理
		bool ProcessWaitkeypress( InputManager inputManager, AudioManager audioManager )
		{
			// Only the decide input ends the wait; any other input leaves the scenario on this
			// line.
			if ( inputManager.GetStateDown() == (int)GameInput.Decide )
			{
				EnterStatusCommand();
				scriptPtr++;
			}
			return true;	// 次の wait 系がないからといって、次のシナリオへ突き抜けてはいけない
		}
		// select 管理
		bool ProcessSelect( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore, InputManager inputManager, AudioManager audioManager )
		{
			// Only the choice menu updates here. The state changes when Message handles the menu's
			// command.
			UserInterfaceManager.Update( gameTime, graphics, content, soundBank, gameCore, inputManager, userinterfaceList );

			return true;	// 次の wait 系がないからといって、次のシナリオへ突き抜けてはいけない
		}

		// trialend 管理
		bool ProcessTrialEnd( InputManager inputManager, AudioManager audioManager )
		{
			// In trial mode the pointer moves to the end, so the Update loop returns Terminate
			// straight away. Otherwise the line simply steps on.
			if ( Guide.IsTrialMode == true )
			{
				// いったんスクリプトエンドまで飛ばしてしまう（この時点で Terminate）
				scriptPtr = script.Count;
			}
			else
			{
				// 次へすすめるため、シナリオ再開
				EnterStatusCommand();
				scriptPtr++;
			}
			return false;
		}

		// 拡張コマンド管理
		bool ProcessExpansionCommand( InputManager inputManager, AudioManager audioManager )
		{
			// すべての処理を優先するため、trueなら次のstatusへ移行できる
			bool result = true;
			// A null delegate counts as finished.
			if ( expansionCommand != null )
			{
				result = expansionCommand( expansionCommandData.command, expansionCommandData.param );
			}
			if ( result == true )
			{
				EnterStatusCommand();
				scriptPtr++;
			}
			else
			{
				// While the delegate returns false, the frame ends and the delegate is called
				// again on the next frame with the same data.
				return true;
			}
			return false;
		}

		// ステータスが 'command' へ推移した時の処理
		void EnterStatusCommand()
		{
			status = ScenarioStatus.Command;
		}

		// ステータスが 'image' へ推移した時の処理
		void EnterStatusImage()
		{
			status = ScenarioStatus.Image;
			// 30 frames for a normal fade and 15 for fast. None sets 0, which finishes the
			// fade at once.
			if ( imageFadeSpeed == ScenarioImageFadeSpeed.None )
			{
				frame = 0;
			}
			else if ( imageFadeSpeed == ScenarioImageFadeSpeed.Normal )
			{
				frame = 30;
			}
			else if ( imageFadeSpeed == ScenarioImageFadeSpeed.Fast )
			{
				frame = 15;
			}
			// The counter restarts for every fade, including the second half of a sequential
			// change.
			frameCnt = 0;
		}

		// ステータスが 'text' へ推移した時の処理
		void EnterStatusText()
		{
			status = ScenarioStatus.Text;
		}

		// ステータスが 'waittime' へ推移した時の処理
		void EnterStatusWaittime()
		{
			status = ScenarioStatus.Waittime;
		}

		// ステータスが 'waitkeypress' へ推移した時の処理
		void EnterStatusWaitkeypress()
		{
			status = ScenarioStatus.Waitkeypress;
			// 60 is the blink period of the next-page icon in DrawText, not a timeout.
			frame = 60;
			frameCnt = 0;
		}

		// ステータスが 'Select' へ推移した時の処理
		void EnterStatusSelect()
		{
			status = ScenarioStatus.Select;

			// At most four rows count toward the height. With more choices, every caption is still
			// added, but the box is sized for four.
			int rowCount = select.Count;
			if ( rowCount > 4 )
			{
				rowCount = 4;
			}

			uiSelect.Clear();
			for ( int i = 0; i < select.Count; i++ )
			{
				uiSelect.Put( select[ i ].caption );
			}
			// With 3 choices, the vertical values are 360-54-20 = 286 and 360+54+20 = 434, centred
			// on 360. The first and third values, 320 and 960, are symmetric about 640.
			uiSelect.SetRect( (1280 - 640) / 2, 360 - rowCount * 36 / 2 - 20, 960, 360 + rowCount * 36 / 2 + 20 );
			uiSelect.SetStatus( UserInterfaceStatus.Show );

			UserInterfaceManager.Active( userinterfaceList, uiSelect );
		}

		// ステータスが 'TrialEnd' へ推移した時の処理
		void EnterStatusTrialEnd()
		{
			status = ScenarioStatus.TrialEnd;
		}

		// ステータスが 'ExpansionCommand' へ推移した時の処理
		void EnterStatusExpansionCommand()
		{
			status = ScenarioStatus.ExpansionCommand;
		}

		// ラベルからポインタを取得
		int GetScenarioPointer( string label )
		{
			// スクリプトから、label命令を検索
			for ( int i = 0; i < script.Count; i++ )
			{
				// Every line is split again on each lookup, so the search takes time linear in the
				// script's length. When names repeat, the first matching label wins.
				string[] buffer = script[ i ].Split( ',' );

				// ラベルが一致しているかチェック
				if ( ( buffer[ 0 ] == "label" ) && ( buffer[ 1 ] == label ) )
				{
					// Returns the label line itself, and running it just steps to the next line.
					return i;
				}
			}

			return -1;
		}

		// シナリオ用のパラメータを取得（メモリ or 直値 になっているので、その判定）
		int ParseParameter( string parameter )
		{
			int result;
			// A $ prefix reads a variable, so $4 gives memory[4]; anything else must be a plain
			// integer such as -3 or 12.
			if ( parameter[ 0 ] == '$' )
			{
				int memory_ptr = int.Parse( parameter.Substring( 1 ) );
				result = memory[ memory_ptr ];
			}
			else
			{
				result = int.Parse( parameter );
			}
			return result;
		}

		// テキストの初期化
		void TextClear()
		{
			text.text.Clear();
			text.length = 0;
		}

		// 画像の描画処理
		void DrawImage( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore )
		{
			// On each layer the cross-fade copy is drawn first, so the incoming picture lies on
			// top.
			for ( int i = 0; i < image.Length; i++ )
			{
				// クロスフェードモードのフェードアウト用画像の場合
				if ( imageTmp[ i ].status != ScenarioImageStatus.None )
				{
					Texture2D texture = imageTexture[ imageTmp[ i ].name ];
					if ( imageTmp[ i ].status == ScenarioImageStatus.Fadein )
					{
						// Alpha comes from progress: with frame 30 and frameCnt 15, 15*255/30
						// gives 127, and a fade-out at the same point gives 255-127 = 128.
						colorImage.A = (byte)( frameCnt * 255 / frame );
					}
					else if ( imageTmp[ i ].status == ScenarioImageStatus.Fadeout )
					{
						colorImage.A = (byte)( 255 - frameCnt * 255 / frame );
					}
					else
					{
						// A layer in Show status draws fully opaque.
						colorImage.A = 255;
					}
					gameCore.drawManager.DrawSprite2D( graphics, content, gameCore.effectSprite2D, texture, imageTmp[ i ].x, imageTmp[ i ].y, imageTmp[ i ].width, imageTmp[ i ].height, 0, 0, texture.Width, texture.Height, colorImage, SpriteAttribute.None );
				}
				// 画像のステータスによる処理
				if ( image[ i ].status != ScenarioImageStatus.None )
				{
					Texture2D texture = imageTexture[ image[ i ].name ];
					if ( image[ i ].status == ScenarioImageStatus.Fadein )
					{
						colorImage.A = (byte)( frameCnt * 255 / frame );
					}
					else if ( image[ i ].status == ScenarioImageStatus.Fadeout )
					{
						colorImage.A = (byte)( 255 - frameCnt * 255 / frame );
					}
					else
					{
						colorImage.A = 255;
					}
					gameCore.drawManager.DrawSprite2D( graphics, content, gameCore.effectSprite2D, texture, image[ i ].x, image[ i ].y, image[ i ].width, image[ i ].height, 0, 0, texture.Width, texture.Height, colorImage, SpriteAttribute.None );
				}
			}
		}

		// テキスト描画処理
		void DrawText( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore )
		{
			int length = 0;
			if ( status == ScenarioStatus.Text )
			{
				// Number of characters revealed so far: 5 characters over 10 frames at frameCnt 6
				// gives 3.
				length = text.length * frameCnt / frame;
			}
			else
			{
				length = text.length;
			}
			// Rows are consumed until the reveal count runs out. With rows ab and cde and 3
			// revealed, ab is drawn in full, then c, and the loop stops once length drops below
			// zero.
			for ( int i = 0; length > 0; i++ )
			{
				if ( length < text.text[ i ].Length )
				{
					// Rows sit 36 pixels apart with 32-pixel glyphs.
					gameCore.drawManager.DrawText( graphics, content, gameCore.effectSprite2D, gameCore.textureFontJpSet, gameCore.fontDictionary, text.x, text.y + 36 * i, 32, 32, 4, Color.White, Color.White, text.text[ i ].Substring( 0, length ) );
				}
				else
				{
					gameCore.drawManager.DrawText( graphics, content, gameCore.effectSprite2D, gameCore.textureFontJpSet, gameCore.fontDictionary, text.x, text.y + 36 * i, 32, 32, 4, Color.White, Color.White, text.text[ i ] );
				}
				length -= text.text[ i ].Length;
			}
			// The counter runs from 0 to 60 and wraps, so the icon shows for the first 30 frames
			// of each 61-frame cycle.
			if ( status == ScenarioStatus.Waitkeypress )
			{
				Texture2D texture = gameCore.textureNextpage;
				if ( frameCnt < ( frame / 2 ) )
				{
					gameCore.drawManager.DrawSprite2D( graphics, content, gameCore.effectSprite2D, texture, 1180 - 64, 32 + 540, 64, 64, 0, 0, texture.Width, texture.Height, colorImage, SpriteAttribute.None );
				}
				if ( frameCnt == frame )
				{
					frameCnt = 0;
				}
				else
				{
					frameCnt++;
				}
			}
		}

		// ユーザーインターフェイスからのメッセージ
		void Message( UserInterfaceMessage message, UserInterfaceBase userinterface, int param1, int param2 )
		{
			// Sound messages from the choice menu map to the system ok and cancel effects, and
			// param1 picks which table is used.
			if ( message == UserInterfaceMessage.Sound )
			{
				if ( param1 == 0 )		// ステータス（ボタン用）
				{
					if ( param2 == (int)UserInterfaceMoveResult.Decide )
					{
						audioManager.RequestPlay( "se_system_ok" );
					}
					else if ( param2 == (int)UserInterfaceMoveResult.Cancel )
					{
						audioManager.RequestPlay( "se_system_cancel" );
					}
				}
				else if ( param1 == 1 )			// カーソル用
				{
					if ( param2 == (int)UserInterfaceListResult.Decide )
					{
						audioManager.RequestPlay( "se_system_ok" );
					}
					else if ( param2 == (int)UserInterfaceListResult.Cancel )
					{
						audioManager.RequestPlay( "se_system_cancel" );
					}
					else if ( param2 == (int)UserInterfaceListResult.Move )
					{
						audioManager.RequestPlay( "se_system_cancel" );
					}
				}
				else if ( param1 == 2 )			// 行選択用
				{
					if ( param2 == 0 )
					{
						audioManager.RequestPlay( "se_system_ok" );
					}
					else if ( param2 == 1 )
					{
						audioManager.RequestPlay( "se_system_cancel" );
					}
					else if ( param2 == 2 )
					{
						audioManager.RequestPlay( "se_system_cancel" );
					}
				}
			}
			else if ( ( userinterface == uiSelect ) && ( message == UserInterfaceMessage.Command ) )
			{
				// Only param1 0 closes the menu and moves the script on. Other command values
				// leave the menu open and the scenario waiting.
				if ( param1 == 0 )
				{
					uiSelect.SetStatus( UserInterfaceStatus.None );
					// param2 is the chosen row index into select. Like jump, a label that is not
					// found falls through to the line after select.
					int jump = GetScenarioPointer( select[ param2 ].jump );
					if ( jump == -1 )
					{
						scriptPtr++;
					}
					else
					{
						scriptPtr = jump;
					}
					// Because ProcessSelect always ends the frame, the next Update runs from the
					// chosen line.
					EnterStatusCommand();
				}
			}
		}

		void UpdateMemoryDump()
		{
		}
	}
}
