/*
 * Lets the user view and change the font sizes of the quote list and quote detail views, which are
 * held on the shared FontManager.Instance object. When the window loads, each size is copied from
 * FontManager into its own numeric control. The preset radio buttons only overwrite those
 * controls, so nothing reaches FontManager until the user saves. Saving copies each control back
 * into FontManager, writes the whole FontManager as UTF-8 JSON to UserFont.dll under the
 * application system path, and closes the dialog with a true result. Loading and saving must pair
 * the same control with the same property, or a size would move to another field after one open
 * and save.
 */
using IxreTo.Core;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace IxreTo.AlsaRix.Dialog
{
	/// <summary>
	/// FontWindows.xaml 的交互逻辑
	/// </summary>
	public partial class FontWindows : Window
	{
		/// <summary>
		/// Handlers are attached after InitializeComponent, so the named controls exist by then.
		/// Filling the controls waits for the Loaded event rather than running here.
		/// </summary>
		public FontWindows()
		{
			InitializeComponent();
			this.Loaded += FontWindows_Loaded;
			this.buttonSave.Click += ButtonSave_Click;
		}

		/// <summary>
		/// Each control's Value is unwrapped with a second .Value, so every field must hold a
		/// number. If one is empty, an exception stops the method at that line. The properties
		/// assigned before it are already changed in FontManager, and no file is written.
		/// </summary>
		private void ButtonSave_Click(object sender, RoutedEventArgs e)
		{
			//行情列表设置
			FontManager.Instance.QuoteListFont.IndexSize=this.textIndexSize.Value.Value;
			FontManager.Instance.QuoteListFont.InstrumentNameSize = this.textInstrumentNameSize.Value.Value;
			FontManager.Instance.QuoteListFont.InstrumentCodeSize = this.textInstrumentCodeSize.Value.Value;
			FontManager.Instance.QuoteListFont.LastPriceSize = this.textLastPriceSize.Value.Value;
			FontManager.Instance.QuoteListFont.BidPriceSize = this.textBidPriceSize.Value.Value;
			FontManager.Instance.QuoteListFont.AskPriceSize = this.textAskPriceSize.Value.Value;
			FontManager.Instance.QuoteListFont.ChangeAmountSize = this.textChangeAmountSize.Value.Value;
			FontManager.Instance.QuoteListFont.ChangeRangeSize = this.textChangeRangeSize.Value.Value;
			FontManager.Instance.QuoteListFont.BidVolumeSize = this.textBidVolumeSize.Value.Value;
			FontManager.Instance.QuoteListFont.AskVolumeSize = this.textAskVolumeSize.Value.Value;
			FontManager.Instance.QuoteListFont.VolumeSize = this.textVolumeSize.Value.Value;
			FontManager.Instance.QuoteListFont.PreClosePriceSize = this.textPreClosePriceSize.Value.Value;
			FontManager.Instance.QuoteListFont.OpenPriceSize = this.textOpenPriceSize.Value.Value;
			FontManager.Instance.QuoteListFont.PreSettlementPriceSize = this.textPreSettlementPriceSize.Value.Value;
			FontManager.Instance.QuoteListFont.HighestPriceSize = this.textHighestPriceSize.Value.Value;
			FontManager.Instance.QuoteListFont.LowestPriceSize = this.textLowestPriceSize.Value.Value;
			FontManager.Instance.QuoteListFont.UpdateTimeSize = this.textUpdateTimeSize.Value.Value;

			//行情详情设置
			FontManager.Instance.QuoteDetailFont.SplitHorizonSize = this.textSplitHorizonSize.Value.Value;
			FontManager.Instance.QuoteDetailFont.SellPrice1Size = this.textSellPrice1Size.Value.Value;
			FontManager.Instance.QuoteDetailFont.SellPrice2to10Size = this.textSellPrice2to10Size.Value.Value;
			FontManager.Instance.QuoteDetailFont.BuyPrice1Size = this.textBuyPrice1Size.Value.Value;
			FontManager.Instance.QuoteDetailFont.BuyPrice2to10Size = this.textBuyPrice2to10Size.Value.Value;
			FontManager.Instance.QuoteDetailFont.LastPriceSize = this.textQuoteDetailLastPriceSize.Value.Value;
			FontManager.Instance.QuoteDetailFont.ChangeAmountSize = this.textQuoteDetailChangeAmountSize.Value.Value;
			FontManager.Instance.QuoteDetailFont.ChangeRangeSize = this.textQuoteDetailChangeRangeSize.Value.Value;
			FontManager.Instance.QuoteDetailFont.VolumeSize = this.textQuoteDetailVolumeSize.Value.Value;
			FontManager.Instance.QuoteDetailFont.DeltaVolumeSize = this.textQuoteDetailDeltaVolumeSize.Value.Value;
			FontManager.Instance.QuoteDetailFont.PreSettlementPriceSize = this.textQuoteDetailPreSettlementPriceSize.Value.Value;
			FontManager.Instance.QuoteDetailFont.PreClosePriceSize = this.textQuoteDetailPreClosePriceSize.Value.Value;
			FontManager.Instance.QuoteDetailFont.OpenPriceSize = this.textQuoteDetailOpenPriceSize.Value.Value;
			FontManager.Instance.QuoteDetailFont.HighestPriceSize = this.textQuoteDetailHighestPriceSize.Value.Value;
			FontManager.Instance.QuoteDetailFont.LowestPriceSize = this.textQuoteDetailLowestPriceSize.Value.Value;
			FontManager.Instance.QuoteDetailFont.RollQuoteSize = this.textQuoteDetailRollQuoteSize.Value.Value;

			//保存设置
			using (FileStream fs = new FileStream(global::Core.Setting.DataDirSetting.ApplicationSystemPath + @"\UserFont.dll", FileMode.OpenOrCreate))
			{
				// The whole FontManager singleton is serialized, so the list and detail groups are
				// written together as one JSON document.
				byte[] data = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(FontManager.Instance));
				// OpenOrCreate keeps an existing file's old bytes, so the length is cut to the new
				// data first. For example, with an old file of 500 bytes and new JSON of 480
				// bytes, skipping this would leave 20 stale bytes after the JSON and spoil the
				// next read.
				fs.SetLength(data.Length);
				fs.Write(data, 0, data.Length);
			}

			// Setting DialogResult closes a window shown with ShowDialog and hands true to its
			// caller. This line runs only if every assignment and the file write above finished
			// without an exception.
			this.DialogResult = true;
		}

		/// <summary>
		/// Mirrors ButtonSave_Click pair for pair in the other direction. Opening the dialog and
		/// saving with no edits therefore writes back the same sizes it read.
		/// </summary>
		private void FontWindows_Loaded(object sender, RoutedEventArgs e)
		{
			this.textIndexSize.Value = FontManager.Instance.QuoteListFont.IndexSize;
			this.textInstrumentNameSize.Value = FontManager.Instance.QuoteListFont.InstrumentNameSize;
			this.textInstrumentCodeSize.Value = FontManager.Instance.QuoteListFont.InstrumentCodeSize;
			this.textLastPriceSize.Value = FontManager.Instance.QuoteListFont.LastPriceSize;
			this.textBidPriceSize.Value = FontManager.Instance.QuoteListFont.BidPriceSize;
			this.textAskPriceSize.Value = FontManager.Instance.QuoteListFont.AskPriceSize;
			this.textChangeAmountSize.Value = FontManager.Instance.QuoteListFont.ChangeAmountSize;
			this.textChangeRangeSize.Value = FontManager.Instance.QuoteListFont.ChangeRangeSize;
			this.textBidVolumeSize.Value = FontManager.Instance.QuoteListFont.BidVolumeSize;
			this.textAskVolumeSize.Value = FontManager.Instance.QuoteListFont.AskVolumeSize;
			this.textVolumeSize.Value = FontManager.Instance.QuoteListFont.VolumeSize;
			this.textPreClosePriceSize.Value = FontManager.Instance.QuoteListFont.PreClosePriceSize;
			this.textOpenPriceSize.Value = FontManager.Instance.QuoteListFont.OpenPriceSize;
			this.textPreSettlementPriceSize.Value = FontManager.Instance.QuoteListFont.PreSettlementPriceSize;
			this.textHighestPriceSize.Value = FontManager.Instance.QuoteListFont.HighestPriceSize;
			this.textLowestPriceSize.Value = FontManager.Instance.QuoteListFont.LowestPriceSize;
			this.textUpdateTimeSize.Value = FontManager.Instance.QuoteListFont.UpdateTimeSize;

			this.textSplitHorizonSize.Value = FontManager.Instance.QuoteDetailFont.SplitHorizonSize;
			this.textSellPrice1Size.Value  = FontManager.Instance.QuoteDetailFont.SellPrice1Size;
			this.textSellPrice2to10Size.Value = FontManager.Instance.QuoteDetailFont.SellPrice2to10Size;
			this.textBuyPrice1Size.Value = FontManager.Instance.QuoteDetailFont.BuyPrice1Size;
			this.textBuyPrice2to10Size.Value = FontManager.Instance.QuoteDetailFont.BuyPrice2to10Size;
			this.textQuoteDetailLastPriceSize.Value = FontManager.Instance.QuoteDetailFont.LastPriceSize;
			this.textQuoteDetailChangeAmountSize.Value = FontManager.Instance.QuoteDetailFont.ChangeAmountSize;
			this.textQuoteDetailChangeRangeSize.Value = FontManager.Instance.QuoteDetailFont.ChangeRangeSize;
			this.textQuoteDetailVolumeSize.Value = FontManager.Instance.QuoteDetailFont.VolumeSize;
			this.textQuoteDetailDeltaVolumeSize.Value = FontManager.Instance.QuoteDetailFont.DeltaVolumeSize;
			this.textQuoteDetailPreSettlementPriceSize.Value = FontManager.Instance.QuoteDetailFont.PreSettlementPriceSize;
			this.textQuoteDetailPreClosePriceSize.Value = FontManager.Instance.QuoteDetailFont.PreClosePriceSize;
			this.textQuoteDetailOpenPriceSize.Value = FontManager.Instance.QuoteDetailFont.OpenPriceSize;
			this.textQuoteDetailHighestPriceSize.Value = FontManager.Instance.QuoteDetailFont.HighestPriceSize;
			this.textQuoteDetailLowestPriceSize.Value = FontManager.Instance.QuoteDetailFont.LowestPriceSize;
			this.textQuoteDetailRollQuoteSize.Value = FontManager.Instance.QuoteDetailFont.RollQuoteSize;
		}
		/// <summary>
		/// Applies one preset size to every control, leaving FontManager and the file unchanged
		/// until Save is clicked. Sizes picked by hand before a preset are overwritten.
		/// </summary>
		void SetTheme(int fontSize)
		{
			this.textIndexSize.Value = fontSize;
			this.textInstrumentNameSize.Value = fontSize;
			this.textInstrumentCodeSize.Value = fontSize;
			this.textLastPriceSize.Value = fontSize;
			this.textBidPriceSize.Value = fontSize;
			this.textAskPriceSize.Value = fontSize;
			this.textChangeAmountSize.Value = fontSize;
			this.textChangeRangeSize.Value = fontSize;
			this.textBidVolumeSize.Value = fontSize;
			this.textAskVolumeSize.Value = fontSize;
			this.textVolumeSize.Value = fontSize;
			this.textPreClosePriceSize.Value = fontSize;
			this.textOpenPriceSize.Value = fontSize;
			this.textPreSettlementPriceSize.Value = fontSize;
			this.textHighestPriceSize.Value = fontSize;
			this.textLowestPriceSize.Value = fontSize;
			this.textUpdateTimeSize.Value = fontSize;

			// The horizontal split is the only field set smaller than the preset: SetTheme(12)
			// gives it 10 while every other control gets 12, and SetTheme(20) gives it 18.
			this.textSplitHorizonSize.Value = fontSize - 2;
			this.textSellPrice1Size.Value = fontSize;
			this.textSellPrice2to10Size.Value = fontSize;
			this.textBuyPrice1Size.Value = fontSize;
			this.textBuyPrice2to10Size.Value = fontSize;
			this.textQuoteDetailLastPriceSize.Value = fontSize;
			this.textQuoteDetailChangeAmountSize.Value = fontSize;
			this.textQuoteDetailChangeRangeSize.Value = fontSize;
			this.textQuoteDetailVolumeSize.Value = fontSize;
			this.textQuoteDetailDeltaVolumeSize.Value = fontSize;
			this.textQuoteDetailPreSettlementPriceSize.Value = fontSize;
			this.textQuoteDetailPreClosePriceSize.Value = fontSize;
			this.textQuoteDetailOpenPriceSize.Value = fontSize;
			this.textQuoteDetailHighestPriceSize.Value = fontSize;
			this.textQuoteDetailLowestPriceSize.Value = fontSize;
			this.textQuoteDetailRollQuoteSize.Value = fontSize;
		}
		/// <summary>
		/// The largest preset. Together with the handlers below, the four radio buttons map to 20,
		/// 18, 12 and 15.
		/// </summary>
		private void radioLager_Click(object sender, RoutedEventArgs e)
		{
			this.SetTheme(20);

		}

		private void radioMiddle_Click(object sender, RoutedEventArgs e)
		{
			SetTheme(18);
		}

		private void radioSmall_Click(object sender, RoutedEventArgs e)
		{
			SetTheme(12);
		}

		/// <summary>
		/// This preset passes the fixed size 15, which lies between the small and middle presets;
		/// no size is read from the operating system.
		/// </summary>
		private void radioSystem_Click(object sender, RoutedEventArgs e)
		{
			SetTheme(15);
		}
	}
}
