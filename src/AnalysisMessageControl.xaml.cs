/*
 * A WPF panel for one analysis document: it shows and edits the interpretation parameters of the
 * selected layer, the project's site, unit and person, the ruler, and the standard.
 * refreshDataContext loads the parameter object and layer list from the file controller, binds the
 * group boxes, and rebuilds the checkboxes and text boxes from the stored flags. The host then
 * calls setParam with a layer index, and changeParam writes edits for that same layer back when
 * Return is pressed. Nearly every handler changes m_cCklAnalysisParams and then passes it and the
 * layer list to actionChangeAnalysisTable so the host can redraw. Project-list edits and the lock
 * state are saved through CProjectController.writeConfigFile.
 */
using TELLEVIK.Controller;
using TELLEVIK.Models.FileFormat.Analysis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TELLEVIK
{
	public partial class AnalysisMessageControl : UserControl
	{
		/// <summary>
		/// Called by chooseStandard with the selected index and the item's text.
		/// </summary>
		public Action<int, String> actionChangeStandard { get; set; }
		/// <summary>
		/// Raised after each parameter, style, tag, ruler or layer edit. When it is null the
		/// handlers still update their state but notify no one.
		/// </summary>
		public Action<CCklAnalysisParams, List<Models.FileFormat.CCklRightLayer>> actionChangeAnalysisTable { get; set; }
        CCklAnalysisParams m_cCklAnalysisParams = new CCklAnalysisParams();
        private List<Models.FileFormat.CCklRightLayer> m_lstCCklRightLayer = new List<Models.FileFormat.CCklRightLayer>();
        private CProjectController m_cProjectController = new CProjectController();

        /// <summary>
        /// Layer index last passed to setParam; changeParam writes into this layer, so setParam
        /// must run before Return is pressed.
        /// </summary>
        private int nSelectedIndex = 0;


        /// <summary>
        /// Ruler values in the same order as cmbRuler's items; position is the link between them,
        /// so index 3 means 150.
        /// </summary>
        public List<int> lstRulers { get; set; } = new List<int>() { 20, 50, 100, 150, 200, 300, 400, 800 };

		public AnalysisMessageControl()
		{
			InitializeComponent();
		}

		public void refreshDataContext(CAppFileController cAppFileController, CProjectController cProjectController)
		{
			// These references replace the ones the handlers later change and pass to
			// actionChangeAnalysisTable.
			m_cCklAnalysisParams = cAppFileController.CklAnalysisParamsData;
			m_lstCCklRightLayer = cAppFileController.LstCklRightLayers;

			this.groupBoxProjectInfo.DataContext = cProjectController;
			this.groupBoxHoleInfo.DataContext = cAppFileController.CCklFileData;
			this.groupBoxStyle1.DataContext = m_cCklAnalysisParams;
			this.groupBoxStyle2.DataContext = m_cCklAnalysisParams;
			//UI界面更新
			initCalculateTag();

			// saveProject answers only the user's click, so showing the saved state writes nothing.
			chkLock.IsChecked = cProjectController.IsLock;
			// If the stored ruler is not in lstRulers, FindIndex returns -1 and the selection is
			// cleared; CmbRuler_SelectionChanged ignores -1, so Ruler keeps its value.
			cmbRuler.SelectedIndex = lstRulers.FindIndex(p => p == m_cCklAnalysisParams.Ruler);

			//项目信息的绑定显示及更新
			m_cProjectController = cProjectController;
			// When locked, the saved combo positions win over the file's own strings, and the
			// strings at those positions are copied into the file data.
			if(m_cProjectController.IsLock)
			{
				cmbSite.SelectedIndex = cProjectController.SiteIndex;
				cmbUnit.SelectedIndex = cProjectController.UnitIndex;
				cmbPerson.SelectedIndex = cProjectController.PersonIndex;

				// This copies only when all three lists are non-empty and no saved index is -1, as
				// one is when the lock was set with a combo unselected.
				if (cProjectController.LstSite.Count > 0 &&
						cProjectController.LstUnit.Count > 0 &&
						cProjectController.LstPerson.Count > 0 &&
						cProjectController.SiteIndex >= 0 && cProjectController.UnitIndex >= 0 && cProjectController.PersonIndex >= 0)
				{
					cAppFileController.CCklFileData.Site = cProjectController.LstSite[cProjectController.SiteIndex];
					cAppFileController.CCklFileData.Unit = cProjectController.LstUnit[cProjectController.UnitIndex];
					cAppFileController.CCklFileData.Person = cProjectController.LstPerson[cProjectController.PersonIndex];
				}
			}
			else
			{
				// When unlocked, each combo shows the value already stored in the file.
				cmbSite.SelectedItem = cAppFileController.CCklFileData.Site;
				cmbUnit.SelectedItem = cAppFileController.CCklFileData.Unit;
				cmbPerson.SelectedItem = cAppFileController.CCklFileData.Person;
			}

		}




		/// <summary>
		/// 修改解释参数
		/// </summary>
		/// <param name="index"></param>
		public void setParam(int index)
		{
			// Stores the index before the empty check, so changeParam aims at it even when there
			// are no layers yet.
			nSelectedIndex = index;
			m_lstCCklRightLayer = App.CAppFile.LstCklRightLayers;
			if (m_lstCCklRightLayer.Count <= 0)
			{
				return;
			}

			// Only the text boxes on the tab for the current CalculateWay are filled. Way 2, and
			// any other value except 0 and 1, uses the third tab.
			if (m_cCklAnalysisParams.Style1 == 1)//方式1
			{
                //0平均横波速度和1纵横波速度比和2平均横波速度&纵横波速度比
                if (m_cCklAnalysisParams.CalculateWay==0)
				{
					this.txtPJHS.Text = m_lstCCklRightLayer[index].AverageTransverseSpeed.ToString();
                    this.txtXYMD.Text = m_lstCCklRightLayer[index].Density.ToString();
                    this.txtYKBS.Text = m_lstCCklRightLayer[index].RockWaveSpeed.ToString();
				}
				else if(m_cCklAnalysisParams.CalculateWay==1)
				{
					this.txtDBSB2.Text = m_lstCCklRightLayer[index].ParamPoissonRatio.ToString();
                    this.txtXYMD2.Text = m_lstCCklRightLayer[index].Density.ToString();
                    this.txtYKBS2.Text = m_lstCCklRightLayer[index].RockWaveSpeed.ToString();
                }
				else
				{
					this.txtPJHS3.Text = m_lstCCklRightLayer[index].AverageTransverseSpeed.ToString();
                    this.txtXYMD3.Text = m_lstCCklRightLayer[index].Density.ToString();
                    this.txtYKBS3.Text = m_lstCCklRightLayer[index].RockWaveSpeed.ToString();
                }
            }

			if (m_cCklAnalysisParams.Style2 == 1)//方式2
			{
				// Style1 and Style2 are tested separately, so if both flags are 1 both sets of
				// boxes are filled.
				this.txtSBJS.Text = m_lstCCklRightLayer[index].AcousticInterpretation;
			}

		}

		/// <summary>
		/// 手动修改地层时 设置地层样式不可选
		/// </summary>
		/// <param name="isEnable"></param>
		public void setStyleEnable(bool isEnable)
		{
			this.groupBoxStyle1.IsEnabled = false;
			this.groupBoxStyle2.IsEnabled = false;
		}

		/// <summary>
		/// 设置为指定标准
		/// </summary>
		/// <param name="Index"></param>
		public void setStandard(int Index)
		{
			//判断当前
			if(cmbStandard.SelectedIndex!= Index&& Index!=-1)
			{
				// Changing the selection raises chooseStandard and so actionChangeStandard. An
				// index of -1 never clears the current standard.
				cmbStandard.SelectedIndex = Index;
			}
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{

		}

		private void chooseStyle2(object sender, RoutedEventArgs e)
		{
			// The two style checkboxes exclude each other only on check; unchecking one leaves the
			// other as it is, so both styles can end up 0.
			if(this.chkStyle2.IsChecked.Value)
			{
				this.chkStyle1.IsChecked = false;
				m_cCklAnalysisParams.Style1 = 0;
				m_cCklAnalysisParams.Style2 = 1;
			}
			else
			{
				m_cCklAnalysisParams.Style2 = 0;
			}

			// The host gets the full layer list with the new style flags.
			if (actionChangeAnalysisTable != null)
			{
				actionChangeAnalysisTable(m_cCklAnalysisParams, m_lstCCklRightLayer);
			}

		}

		private void chooseStyle1(object sender, RoutedEventArgs e)
		{
			if (this.chkStyle1.IsChecked.Value)
			{
				this.chkStyle2.IsChecked = false;
				m_cCklAnalysisParams.Style1 = 1;
				m_cCklAnalysisParams.Style2 = 0;
			}
			else
			{
				m_cCklAnalysisParams.Style1 = 0;
			}

			if (actionChangeAnalysisTable != null)
			{
				actionChangeAnalysisTable(m_cCklAnalysisParams, m_lstCCklRightLayer);
			}

		}

		private void chooseDBSB(object sender, RoutedEventArgs e)
		{
			// Reads the checkbox that raised the event, not a fixed one, so any tab's first
			// checkbox can drive Tag1.
			if ((sender as CheckBox).IsChecked.Value)
			{
				m_cCklAnalysisParams.Tag1 = 1;
			}
			else
			{
				m_cCklAnalysisParams.Tag1 = 0;
			}

			if (actionChangeAnalysisTable != null)
			{
				actionChangeAnalysisTable(m_cCklAnalysisParams, m_lstCCklRightLayer);
			}

		}

		private void chooseXYMD(object sender, RoutedEventArgs e)
		{

			if ((sender as CheckBox).IsChecked.Value)
			{
				m_cCklAnalysisParams.Tag2 = 1;
			}
			else
			{
				m_cCklAnalysisParams.Tag2 = 0;
			}

			if (actionChangeAnalysisTable != null)
			{
				actionChangeAnalysisTable(m_cCklAnalysisParams, m_lstCCklRightLayer);
			}

		}

		private void chooseYKBS(object sender, RoutedEventArgs e)
		{
			if ((sender as CheckBox).IsChecked.Value)
			{
				m_cCklAnalysisParams.Tag3 = 1;
			}
			else
			{
				m_cCklAnalysisParams.Tag3 = 0;
			}

			if (actionChangeAnalysisTable != null)
			{
				actionChangeAnalysisTable(m_cCklAnalysisParams, m_lstCCklRightLayer);
			}

		}




		/// <summary>
		/// 通过计算方法修改参数
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void changeParam(object sender, KeyEventArgs e)
		{
			// Takes the list again from App.CAppFile on each key press, so edits go into the list
			// that App.CAppFile returns at that moment.
			m_lstCCklRightLayer = App.CAppFile.LstCklRightLayers;
			if (m_lstCCklRightLayer.Count <= 0)
			{
				return;
			} 
			// Every key other than Return is ignored. isInputValid checks only the active tab's
			// three numeric boxes, even when Style1 is 0, and shows a message when one fails.
			if ((e.Key ==Key.Return)&&isInputValid())
			{
				if (m_cCklAnalysisParams.Style1 == 1)//方式1
				{
                    //0平均横波速度和1纵横波速度比和2平均横波速度&纵横波速度比
                    if (m_cCklAnalysisParams.CalculateWay==0)
					{
						// Speeds are parsed as floats and truncated toward zero into ints:
						// "1234.9" becomes 1234 and "-3.7" becomes -3. Density and Poisson ratio
						// stay float.
						m_lstCCklRightLayer[nSelectedIndex].AverageTransverseSpeed = (int)float.Parse(this.txtPJHS.Text);
                        m_lstCCklRightLayer[nSelectedIndex].Density = float.Parse(this.txtXYMD.Text);
                        m_lstCCklRightLayer[nSelectedIndex].RockWaveSpeed = (int)float.Parse(this.txtYKBS.Text);
					}
					else if(m_cCklAnalysisParams.CalculateWay==1)
					{
						m_lstCCklRightLayer[nSelectedIndex].ParamPoissonRatio = float.Parse(this.txtDBSB2.Text);
                        m_lstCCklRightLayer[nSelectedIndex].Density = float.Parse(this.txtXYMD2.Text);
                        m_lstCCklRightLayer[nSelectedIndex].RockWaveSpeed = (int)float.Parse(this.txtYKBS2.Text);
                    }
					else
					{
						m_lstCCklRightLayer[nSelectedIndex].AverageTransverseSpeed = (int)float.Parse(this.txtPJHS3.Text);
                        m_lstCCklRightLayer[nSelectedIndex].Density = float.Parse(this.txtXYMD3.Text);
                        m_lstCCklRightLayer[nSelectedIndex].RockWaveSpeed = (int)float.Parse(this.txtYKBS3.Text);
                    }
                        
				}

				// The acoustic interpretation is free text and is stored without parsing.
				if (m_cCklAnalysisParams.Style2 == 1)//方式2
				{
					m_lstCCklRightLayer[nSelectedIndex].AcousticInterpretation = this.txtSBJS.Text;
				}

				if (actionChangeAnalysisTable != null)
				{
					actionChangeAnalysisTable(m_cCklAnalysisParams, m_lstCCklRightLayer);
				}
			}


		}

		private bool isInputValid()
		{
			// Parses the three numeric boxes of the active CalculateWay tab with float.Parse and
			// the current culture. An empty box throws, so initCalculateTag fills them with "0".
			// Any exception shows a modal message and returns false; nothing is written.
			try
			{
				if(m_cCklAnalysisParams.CalculateWay==0)
				{
					float.Parse(this.txtPJHS.Text);
					float.Parse(this.txtXYMD.Text);
					float.Parse(this.txtYKBS.Text);
				}
				else if (m_cCklAnalysisParams.CalculateWay == 1)
				{
					float.Parse(this.txtDBSB2.Text);
					float.Parse(this.txtXYMD2.Text);
					float.Parse(this.txtYKBS2.Text);
				}
				else
				{
					float.Parse(this.txtPJHS3.Text);
					float.Parse(this.txtXYMD3.Text);
					float.Parse(this.txtYKBS3.Text);
				}

                return true;
			}
			catch (Exception)
			{
                string sMessage = "请输入数字";
                MessageBox.Show(sMessage);
				return false;
			}
		}


		private void chooseCalculateWay(object sender, SelectionChangedEventArgs e)
		{
			// The tab index is the calculation way: 0, 1 or 2.
			m_cCklAnalysisParams.CalculateWay = this.tabControl.SelectedIndex;

			//更新计算参数
			if (m_cCklAnalysisParams.CalculateWay == 0)
			{
				m_cCklAnalysisParams.Tag1 = this.chkDBSB.IsChecked.Value ? 1 : 0;
				m_cCklAnalysisParams.Tag2 = this.chkXYMD.IsChecked.Value ? 1 : 0;
				m_cCklAnalysisParams.Tag3 = this.chkYKBS.IsChecked.Value ? 1 : 0;
			}
			else if (m_cCklAnalysisParams.CalculateWay == 1)
			{
				m_cCklAnalysisParams.Tag1 = this.chkDBSB2.IsChecked.Value ? 1 : 0;
				m_cCklAnalysisParams.Tag2 = this.chkXYMD2.IsChecked.Value ? 1 : 0;
				m_cCklAnalysisParams.Tag3 = this.chkYKBS2.IsChecked.Value ? 1 : 0;
			}
			else
			{
				// The tags are reread from the checkboxes of the newly shown tab, so Tag1–Tag3
				// always follow the visible tab. An index of -1 also lands here and uses the third
				// tab.
				m_cCklAnalysisParams.Tag1 = this.chkDBSB3.IsChecked.Value ? 1 : 0;
				m_cCklAnalysisParams.Tag2 = this.chkXYMD3.IsChecked.Value ? 1 : 0;
				m_cCklAnalysisParams.Tag3 = this.chkYKBS3.IsChecked.Value ? 1 : 0;
			}

			if (actionChangeAnalysisTable != null)
			{
				actionChangeAnalysisTable(m_cCklAnalysisParams, m_lstCCklRightLayer);
			}

		}

		/// <summary>
		/// 项目信息选择修改
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CmbPro_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// One handler serves all three project combos; the control's name picks which file
			// field gets the selected item's text.
			ComboBox cb = sender as ComboBox;
			if (cb.SelectedIndex == -1)
			{
				return;
			}
			string Name = cb.Name;
			switch (Name)
			{
				// A cleared selection (-1) returns early, so the file keeps its previous value.
				case "cmbSite":
					App.CAppFile.CCklFileData.Site = (cb.SelectedItem).ToString();
					break;
				case "cmbUnit":
					App.CAppFile.CCklFileData.Unit = (cb.SelectedItem).ToString();
					break;
				case "cmbPerson":
					App.CAppFile.CCklFileData.Person = (cb.SelectedItem).ToString();
					break;
				default:
					break;
			}

		}

		/// <summary>
		/// 自定添加下拉列表项目
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void addItem(object sender, RoutedEventArgs e)
		{
			ComboBox cb = sender as ComboBox;
			// Handles text typed into an editable combo. Empty text is ignored.
			if (string.IsNullOrEmpty(cb.Text))
			{
				return;
			}

			string Name = cb.Name;
			switch (Name)
			{
				case "cmbSite":
					// Exact, case-sensitive comparison; the text is added only if no equal string
					// exists. The file field is set either way.
					if (m_cProjectController.LstSite.Where(p => p == cb.Text).Count() <= 0)
					{
						m_cProjectController.LstSite.Add(cb.Text);
					}
					App.CAppFile.CCklFileData.Site = cb.Text;

					break;
				case "cmbUnit":
					if (m_cProjectController.LstUnit.Where(p => p == cb.Text).Count() <= 0)
					{
						m_cProjectController.LstUnit.Add(cb.Text);
					}
					App.CAppFile.CCklFileData.Unit = cb.Text;


					break;
				case "cmbPerson":
					if (m_cProjectController.LstPerson.Where(p => p == cb.Text).Count() <= 0)
					{
						m_cProjectController.LstPerson.Add(cb.Text);
					}
					App.CAppFile.CCklFileData.Person = cb.Text;

					break;
				default:
					break;
			}

			this.groupBoxProjectInfo.DataContext = m_cProjectController;
			// The config is written on every non-empty call, even when no new item was added.
			CProjectController.writeConfigFile(m_cProjectController);
		}


		/// <summary>
		/// 验证判据下拉框
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CmbRuler_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox cb = sender as ComboBox;

			// Returns on no selection or on an item whose text is empty.
			if (cb.SelectedIndex == -1 || string.IsNullOrEmpty(cb.SelectedItem.ToString()))
			{
				return;
			}
			// The index is mapped through lstRulers: selecting the fifth item (index 4) sets Ruler
			// to 200.
			m_cCklAnalysisParams.Ruler = this.lstRulers[cb.SelectedIndex];

			if (actionChangeAnalysisTable != null)
			{
				actionChangeAnalysisTable(m_cCklAnalysisParams, m_lstCCklRightLayer);
			}
		}
		private void saveProject(object sender, RoutedEventArgs e)
		{
			CheckBox cb = sender as CheckBox;

			// Saves the lock and the current combo positions. A position is -1 when its combo has
			// no selection, and refreshDataContext's guard then skips copying the strings.
			m_cProjectController.IsLock = cb.IsChecked.Value;
			m_cProjectController.SiteIndex = cmbSite.SelectedIndex;
			m_cProjectController.UnitIndex = cmbUnit.SelectedIndex;
			m_cProjectController.PersonIndex = cmbPerson.SelectedIndex;

			CProjectController.writeConfigFile(m_cProjectController);
		}

		private void chooseStandard(object sender, SelectionChangedEventArgs e)
		{
			ComboBox cb = sender as ComboBox;
			if (cb.SelectedIndex == -1)
			{
				return;
			}
			// Expects ComboBoxItem entries with string content, since both casts run unchecked.
			string content = (string)((ComboBoxItem)cb.SelectedValue).Content;
			if (actionChangeStandard != null)
			{
				actionChangeStandard(cb.SelectedIndex, content);
			}

		}

		private void initCalculateTag()
		{


			// Clears every tab first, so only the tab matching CalculateWay shows checked flags.
			chkDBSB.IsChecked = false;
			chkXYMD.IsChecked = false;
			chkYKBS.IsChecked = false;
			chkDBSB2.IsChecked = false;
			chkXYMD2.IsChecked = false;
			chkYKBS2.IsChecked = false;
			chkDBSB3.IsChecked = false;
			chkXYMD3.IsChecked = false;
			chkYKBS3.IsChecked = false;
			// "0" keeps every numeric box parseable, so isInputValid can pass before setParam
			// fills real values.
			txtPJHS.Text = "0";
			txtXYMD.Text = "0";
			txtYKBS.Text = "0";
			txtDBSB2.Text = "0";
			txtXYMD2.Text = "0";
			txtYKBS2.Text = "0";
			txtPJHS3.Text = "0";
			txtXYMD3.Text = "0";
			txtYKBS3.Text = "0";
			txtSBJS.Text = "";

			// Applies Tag1–Tag3 to the checkboxes of the current way's tab. A CalculateWay outside
			// 0–2 leaves them all unchecked.
			switch (m_cCklAnalysisParams.CalculateWay)
			{
				case 0:
					if (m_cCklAnalysisParams.Tag1 == 1)
					{
						chkDBSB.IsChecked = true;
					}
					if (m_cCklAnalysisParams.Tag2 == 1)
					{
						chkXYMD.IsChecked = true;
					}
					if (m_cCklAnalysisParams.Tag3 == 1)
					{
						chkYKBS.IsChecked = true;
					}
					break;
				case 1:
					if (m_cCklAnalysisParams.Tag1 == 1)
					{
						chkDBSB2.IsChecked = true;
					}
					if (m_cCklAnalysisParams.Tag2 == 1)
					{
						chkXYMD2.IsChecked = true;
					}
					if (m_cCklAnalysisParams.Tag3 == 1)
					{
						chkYKBS2.IsChecked = true;
					}
					break;
				case 2:
					if (m_cCklAnalysisParams.Tag1 == 1)
					{
						chkDBSB3.IsChecked = true;
					}
					if (m_cCklAnalysisParams.Tag2 == 1)
					{
						chkXYMD3.IsChecked = true;
					}
					if (m_cCklAnalysisParams.Tag3 == 1)
					{
						chkYKBS3.IsChecked = true;
					}
					break;
				default:
					break;
			}

			// Selecting the tab last means that, if this changes the tab, chooseCalculateWay
			// rereads the tags from checkboxes that already match them.
			tabControl.SelectedIndex = m_cCklAnalysisParams.CalculateWay;
		}


	}
}
