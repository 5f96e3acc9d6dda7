/*
 * Settings page for data updates that turns the frame contents of the network configuration into
 * tabs, one per category. Frames keep their order within a tab. Tabs are built in
 * LadeDaten_CanBlock, handed to the dialog in AddTabs, and the configuration is saved in
 * OnUpdateData once the base update succeeds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FenveLio.SpecialFeatures;
using WebServerBase.Datenaktualisierung;
using JobBasedPrgBase.Datenaktualisierung;
using Xamarin.Forms;
using ObbeNex.Pages;
using ObbeNex.Controls;
using ObbeNex;
using ObbeNex.Base;
using CTabHeaderCtrlItem_Datenaktualisierung = PelbeRen.Pages.CTabHeaderCtrlItem_Datenaktualisierung;

namespace JobBasedPrgBase.Pages
{
	public abstract class PageDatenaktualisierungJobBasedPrgConfig:CTabbedDialogBaseView
	{
		protected abstract CDatenaktualisierungJobBasedPrgNetworkConfig GetNetworkConfig();
		private List<CTabHeaderCtrlItem_Datenaktualisierung> m_TabArray=new List<CTabHeaderCtrlItem_Datenaktualisierung>();
		public PageDatenaktualisierungJobBasedPrgConfig():base(null)
		{
		}
		
		
		/// <summary>
		/// Linear search by exact, case-sensitive Equals on the tab title; returns null when no tab
		/// matches.
		/// </summary>
		private CTabHeaderCtrlItem_Datenaktualisierung FindTab(List<CTabHeaderCtrlItem_Datenaktualisierung> Array,string Kategorie)
		{
			foreach(var TabItem in Array)
			{
				if(TabItem.m_Title.Equals(Kategorie))
				{
					return TabItem;
				}
			}
			return null;
		}
		protected override void	LadeDaten_CanBlock()
		{
			List<CDatenaktualisierungConfig_FrameContent> FrameContentArray=new List<CDatenaktualisierungConfig_FrameContent>();
			// With a null network config, nothing is added and no tabs are built.
			GetNetworkConfig()?.GetFrameContentList(this,m_OkCancelHelper,FrameContentArray);
			// Groups frames by category. For example, categories "A", "B", "A" give two tabs: "A"
			// with the first and third frame, and "B" with the second.
			foreach(var FrameContentItem in FrameContentArray)
			{
				var TabItem=FindTab(m_TabArray,FrameContentItem.m_Kategorie);
				if(TabItem==null)
				{
					TabItem=new CTabHeaderCtrlItem_Datenaktualisierung(this,m_OkCancelHelper,FrameContentItem.m_Kategorie);
					m_TabArray.Add(TabItem);
				}
				TabItem.m_FrameContentArray.Add(FrameContentItem.m_FrameContent);
			}
		}
		/// <summary>
		/// Returns the first tab as the start tab, or null when no tabs were built.
		/// </summary>
		protected override ITabbedDialogBaseTab AddTabs(IList<ITabbedDialogBaseTab> Array)
		{
			foreach(var TabItem in m_TabArray)
			{
				Array.Add(TabItem);
			}
			return Array.Count>0?Array[0]:null;
		}
		protected async override Task<CSuccessResult>	OnUpdateData()
		{
			CSuccessResult re=await base.OnUpdateData();
			// A failed base update returns its result unchanged; background jobs are not refreshed
			// and nothing is saved.
			if(!CSuccessResult.Success(re)) return re;
			CSpecialFeaturesBase.UpdateBackgroundJobs();
			var NetworkConfig=GetNetworkConfig();
			if(NetworkConfig!=null)
			{
				await NetworkConfig.SaveAsync();
			}
			return CSuccessResult.OK();
		}
	}
}
