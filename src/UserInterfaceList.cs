/*
 * Shows a scrolling list of strings with a nine-slice cursor and scroll arrows. select is the
 * cursor row within the visible window and display is the first visible item, so the chosen item
 * is always select + display. A Size message computes the cursor's horizontal edges and how many
 * rows fit. Input messages move the cursor or scroll, and report Command and Sound messages to the
 * owner. Clear resets both indexes before the list is refilled.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SymphonyEngine
{
	public class UserInterfaceList : UserInterfaceBase
	{
		public enum TextMode
		{
			Normal = 0,
			FontDictionary = 1,
		}
		public enum TextAlign
		{
			Left = 0,
			Right = 1,
			Center = 2,
		}
		/// <summary>
		/// select stays within 0..displayMax-1 and display within 0..item.Count-displayMax. The x,
		/// y and t arrays hold the four slice edges; t is in texture pixels, giving 16-pixel
		/// corners and a 32-pixel middle.
		/// </summary>
		private TextMode textMode;
		private TextAlign textAlign;
		private int select;
		private int display;
		private int displayMax;
		private System.Collections.Generic.List<string> item = new System.Collections.Generic.List<string>();
		private float[] x = new float[4];
		private float[] y = new float[4];
		private float[] t = new float[4];
		public UserInterfaceList()
		{
			t[0] = 0.0f;
			t[1] = 16.0f;
			t[2] = 48.0f;
			t[3] = 64.0f;
		}
		public override void Update(
			Microsoft.Xna.Framework.GameTime gameTime,
			Microsoft.Xna.Framework.GraphicsDeviceManager graphics,
			Microsoft.Xna.Framework.Content.ContentManager content,
			Microsoft.Xna.Framework.Audio.SoundBank soundBank,
			GameCore gameCore)
		{
		}
		public override void Draw(
			Microsoft.Xna.Framework.GameTime gameTime,
			Microsoft.Xna.Framework.GraphicsDeviceManager graphics,
			Microsoft.Xna.Framework.Content.ContentManager content,
			Microsoft.Xna.Framework.Audio.SoundBank soundBank,
			GameCore gameCore)
		{
			DrawFrame(gameTime, graphics, content, soundBank, gameCore);
			int x = 0;
			// The first row starts 22 pixels below the top and rows are 36 pixels apart, which
			// matches the row count computed on Size.
			int y = this.top + 20 + 2;
			for (int i = this.display; i < this.display + this.displayMax; i++) {
				// Stops early when there are fewer items than visible rows.
				if (i == this.item.Count) {
					break;
				}
				// The cursor is drawn on the selected row only, and only while the list has the
				// Active flag.
				if (i == this.select + this.display && (this.status & UserInterfaceStatus.Active) != UserInterfaceStatus.None) {
					// The cursor box starts 8 pixels above the text and is 48 pixels tall. Its
					// edges are y0, y0+16, y0+32 and y0+48, so only the 16-pixel middle band is
					// stretched.
					this.y[0] = y - 2 - 6;
					this.y[1] = this.y[0] + 16.0f;
					this.y[2] = this.y[0] + 32 + 4 + 12.0f - 16;
					this.y[3] = this.y[0] + 32 + 4 + 12.0f;
					// Draws nine pieces. Each maps the screen rectangle between x[k]..x[k+1] and
					// y[j]..y[j+1] to the matching texture rectangle from t. Corners are drawn
					// unscaled and edges are stretched.
					for (int j = 0; j < 3; j++) {
						for (int k = 0; k < 3; k++) {
							gameCore.drawManager.DrawSprite2D(graphics, content, gameCore.effectSprite2D, gameCore.textureUserinterfaceCursor, (int)this.x[k], (int)this.y[j], (int)this.x[k + 1] - (int)this.x[k], (int)this.y[j + 1] - (int)this.y[j], (int)this.t[k], (int)this.t[j], (int)this.t[k + 1] - (int)this.t[k], (int)this.t[j + 1] - (int)this.t[j], Color.White, SpriteAttribute.None);
						}
					}
				}
				if (this.textMode == TextMode.Normal) {
					if (this.textAlign == TextAlign.Left) {
						x = this.left + 20;
					} else if (this.textAlign == TextAlign.Right) {
						// Right and centre alignment estimate the text width as 16 pixels per
						// character in Normal mode and 32 in FontDictionary mode. For example, a
						// 6-character FontDictionary item centres 96 pixels left of the middle.
						x = this.right - 20 - 16 * this.item[i].Length;
					} else if (this.textAlign == TextAlign.Center) {
						x = (this.right + this.left) / 2 - 16 * this.item[i].Length / 2;
					}
					gameCore.drawManager.DrawText(graphics, content, gameCore.effectSprite2D, gameCore.textureFont, x, y, 20, 32, -4, Color.White, Color.White, this.item[i]);
				} else if (this.textMode == TextMode.FontDictionary) {
					if (this.textAlign == TextAlign.Left) {
						x = this.left + 20;
					} else if (this.textAlign == TextAlign.Right) {
						x = this.right - 20 - 32 * this.item[i].Length;
					} else if (this.textAlign == TextAlign.Center) {
						x = (this.right + this.left) / 2 - 32 * this.item[i].Length / 2;
					}
					gameCore.drawManager.DrawText(graphics, content, gameCore.effectSprite2D, gameCore.textureFontJpSet, gameCore.fontDictionary, x, y, 32, 32, 0, Color.White, Color.White, this.item[i]);
				}
				y += 36;
			}
			// The upper arrow appears when items are scrolled off above. The lower arrow is drawn
			// flipped and appears when more items lie below the window.
			if (display > 0) {
				gameCore.drawManager.DrawSprite2D(graphics, content, gameCore.effectSprite2D, gameCore.textureUserinterfaceListScroll, right - 32 - 8, top + 8, 32, 32, 0, 0, 32, 32, Color.White, SpriteAttribute.None);
			}
			if (display + displayMax < item.Count) {
				gameCore.drawManager.DrawSprite2D(graphics, content, gameCore.effectSprite2D, gameCore.textureUserinterfaceListScroll, right - 32 - 8, bottom - 32 - 8, 32, 32, 0, 0, 32, 32, Color.White, SpriteAttribute.VerticalReverse);
			}
		}
		public override void Message(UserInterfaceMessage message, UserInterfaceBase userinterface, int param1, int param2)
		{
			bool isMoved = false;
			base.Message(message, userinterface, param1, param2);
			if (message == UserInterfaceMessage.Size) {
				// The cursor slices are inset 8 pixels from the sides. The row count is (height -
				// 40) / 36, so a 148-pixel list shows 3 rows.
				x[0] = left + 8;
				x[1] = left + 8 + 16;
				x[2] = right - 8 - 16;
				x[3] = right - 8;
				displayMax = (bottom - top - 40) / 36;
			} else if (message == UserInterfaceMessage.Input) {
				// param1 4 confirms with the absolute index and param1 5 cancels. Both send a
				// Command before the matching Sound.
				if (param1 == 4) {
					SendMessage(UserInterfaceMessage.Command, 0, select + display);
					SendMessage(UserInterfaceMessage.Sound, 1, (int)UserInterfaceListResult.Decide);
				} else if (param1 == 5) {
					SendMessage(UserInterfaceMessage.Command, 1, 0);
					SendMessage(UserInterfaceMessage.Sound, 1, (int)UserInterfaceListResult.Cancel);
				} else {
					// When all items fit, only select moves, clamped to 0..Count-1, and display
					// stays 0.
					if (item.Count <= displayMax) {
						if (param1 == 0) {
							if (select > 0) {
								--select;
								isMoved = true;
							}
						} else if (param1 == 1) {
							if (select < item.Count - 1) {
								++select;
								isMoved = true;
							}
						}
					} else {
						// Otherwise the cursor moves within the window first and the window
						// scrolls only at an edge. For example, with 10 items and 8 rows, holding
						// down at row 7 raises display to 2.
						if (param1 == 0) {
							if (select > 0) {
								--select;
								isMoved = true;
							} else if (display > 0) {
								--display;
								isMoved = true;
							}
						} else if (param1 == 1) {
							if (select < displayMax - 1) {
								++select;
								isMoved = true;
							} else if (display < item.Count - displayMax) {
								++display;
								isMoved = true;
							}
						}
					}
					// Only an actual move is reported, as Command 2 with the new absolute index. A
					// press at either end does nothing.
					if (isMoved == true) {
						SendMessage(UserInterfaceMessage.Command, 2, select + display);
						SendMessage(UserInterfaceMessage.Sound, 1, (int)UserInterfaceListResult.Move);
					}
				}
			}
		}
		/// <summary>
		/// Resetting both indexes makes a refilled list start at its first item with the cursor on
		/// it.
		/// </summary>
		public void Clear()
		{
			item.Clear();
			select = 0;
			display = 0;
		}
		public void Put(string item)
		{
			this.item.Add(item);
		}
		public void SetTextMode(TextMode textMode)
		{
			this.textMode = textMode;
		}
		public void SetTextAlign(TextAlign textAlign)
		{
			this.textAlign = textAlign;
		}
		/// <summary>
		/// Returns the same absolute index that a confirm Command reports.
		/// </summary>
		public int GetSelect()
		{
			return select + display;
		}
	}
}
