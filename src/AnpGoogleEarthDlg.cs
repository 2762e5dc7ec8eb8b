/*
 * Shows a survey book (Libretto) on a Google Earth page hosted in a WebBrowser, and lets the user
 * attach WGS84 coordinates to the book's points. On Load the browser starts navigating to the
 * local page at AnCommon.FileGEPath, with the form as its scripting object. The book is then read
 * from the temporary XML file into a Libretto and a tree, and books without a GPS station get
 * their point coordinates looked up by name from a web service. The page calls back geReady,
 * geFailed and geEvent, and until geReady arrives the geIsReady flag turns every script call into
 * a no-op. Clicks on the globe fill the latitude and longitude boxes, from which points are
 * registered into m_cSelectedPoints, the list that feeds the KML sent to the page or saved to
 * disk.
 */
namespace Analist
{
   using System;
   using System.IO;
   using System.Windows.Forms;
   using System.Xml;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Runtime.InteropServices;
   using System.Security.Permissions;

   /// <summary>
   /// Dialogo per la visualizzazione del libretto in googleEarth
   /// </summary>
   [ComVisible(true)]
   [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
   public class AnpGoogleEarthDlg : Form
   {
      #region Campi Privati

      /// <summary>
      /// Owns the components built with it in InitializeComponent (the context menu and the image
      /// list), so Dispose releases them together with the form.
      /// </summary>
      IContainer components;
      GradientPanel panel1;
      public GradientPanel m_pnlGoogle;
      ListView m_lvPoints;
      ColumnHeader columnHeader14;
      ColumnHeader columnHeader5;
      TextBox m_txtLatitude;
      Label label1;
      MenuStrip menuStrip1;
      ToolStripMenuItem opzioniToolStripMenuItem;
      ToolStripMenuItem layersToolStripMenuItem;
      ToolStripMenuItem m_mnuStatusBar;
      ToolStripMenuItem m_mnuGrid;
      ToolStripMenuItem m_mnuAtmosph;
      ToolStripMenuItem m_mnuNavigation;
      ToolStripMenuItem m_mnuTerr;
      ToolStripMenuItem m_mnuRoad;
      ToolStripMenuItem m_mnuBuild;
      ToolStripMenuItem m_mnuBorder;
      ContextMenuStrip contextMenuStrip1;
      ToolStripMenuItem m_mnuModify;
      ImageList imageList1;
      Label label3;
      TextBox m_txtLongitude;
      /// <summary>
      /// Built by ReadPoints during Load and null before that, which is why the MouseEnter handlers
      /// test it before use.
      /// </summary>
      Libretto m_cLibretto;
      Label label5;
      ToolStripMenuItem eliminaToolStripMenuItem;
      /// <summary>
      /// Points that already carry WGS84 coordinates, kept unique by Name through AddRow;
      /// LoadPointsInGoogle hands this list to the book before each KML conversion, and InitGriglia
      /// mirrors it in m_lvPoints.
      /// </summary>
      List<AnPoint> m_cSelectedPoints = new List<AnPoint>();
      Label label7;
      Label label8;
      Label m_txtDescription;
      /// <summary>
      /// Last clicked latitude from the page, in decimal degrees, set together with the DMS text
      /// shown in m_txtLatitude.
      /// </summary>
      double m_dLatitudineSelected;
      double m_dLongitudeSelected;
      GradientPanel m_pnlSearch;
      TextBox m_txtLocation;
      Label label4;
      Panel panel2;
      TreeView m_tvLibretto;
      Label label6;
      Label label2;
      /// <summary>
      /// Read-only box whose Tag holds the AnPoint chosen in the tree; InsertPoint takes its target
      /// point from that Tag, not from the text.
      /// </summary>
      TextBox m_txtName;
      ToolStripMenuItem m_mnuAssCoordinate;
      /// <summary>
      /// Hidden in Startgoogle when the book has a GPS station, since points then need no manual
      /// coordinates.
      /// </summary>
      Panel m_pnlInsertPoint;
      private WebBrowser webBrowserGe;
      /// <summary>
      /// Stays false until the page calls geReady; every InvokeScript path checks it, so calls made
      /// while the page is still loading are dropped rather than sent to a document whose script
      /// functions may not exist yet.
      /// </summary>
      bool geIsReady = false;
      private ToolStripMenuItem fileToolStripMenuItem;
      private ToolStripMenuItem salvaKmlToolStripMenuItem;
      private SaveFileDialog saveFileDialog1;
      private ToolStripMenuItem esciToolStripMenuItem;
      #endregion

      #region Disposing
      /// <summary>
      /// Pulisci le risorse in uso.
      /// </summary>
      /// <param name="disposing"></param>
      protected override void Dispose(bool disposing)
      {
         // Only a real Dispose call (disposing true) releases managed components; a finalizer pass
         // leaves them to their own finalization.
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }
      #endregion

      #region Disegno Form

      /// <summary>
      /// Disegna il dialogo.
      /// </summary>
      private void InitializeComponent()
      {
         components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpGoogleEarthDlg));
         System.Windows.Forms.Button m_btnGo;
         System.Windows.Forms.Button m_btnInsertPoint;
         System.Windows.Forms.Button m_btnSearchPF;
         System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Libretto");
         System.Windows.Forms.Button m_btnOk;
         this.menuStrip1 = new System.Windows.Forms.MenuStrip();
         this.opzioniToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.layersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.m_mnuStatusBar = new System.Windows.Forms.ToolStripMenuItem();
         this.m_mnuGrid = new System.Windows.Forms.ToolStripMenuItem();
         this.m_mnuAtmosph = new System.Windows.Forms.ToolStripMenuItem();
         this.m_mnuNavigation = new System.Windows.Forms.ToolStripMenuItem();
         this.m_mnuTerr = new System.Windows.Forms.ToolStripMenuItem();
         this.m_mnuRoad = new System.Windows.Forms.ToolStripMenuItem();
         this.m_mnuBuild = new System.Windows.Forms.ToolStripMenuItem();
         this.m_mnuBorder = new System.Windows.Forms.ToolStripMenuItem();
         this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
         this.m_mnuAssCoordinate = new System.Windows.Forms.ToolStripMenuItem();
         this.m_mnuModify = new System.Windows.Forms.ToolStripMenuItem();
         this.eliminaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.imageList1 = new System.Windows.Forms.ImageList(this.components);
         this.panel2 = new System.Windows.Forms.Panel();
         this.m_pnlSearch = new GradientPanel();
         this.label8 = new System.Windows.Forms.Label();
         this.m_txtLocation = new System.Windows.Forms.TextBox();
         this.label4 = new System.Windows.Forms.Label();
         this.m_pnlGoogle = new GradientPanel();
         this.webBrowserGe = new System.Windows.Forms.WebBrowser();
         this.panel1 = new GradientPanel();
         this.m_pnlInsertPoint = new System.Windows.Forms.Panel();
         this.label2 = new System.Windows.Forms.Label();
         this.m_lvPoints = new System.Windows.Forms.ListView();
         this.columnHeader14 = new System.Windows.Forms.ColumnHeader();
         this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
         this.label6 = new System.Windows.Forms.Label();
         this.m_txtLatitude = new System.Windows.Forms.TextBox();
         this.label1 = new System.Windows.Forms.Label();
         this.m_txtLongitude = new System.Windows.Forms.TextBox();
         this.m_txtName = new System.Windows.Forms.TextBox();
         this.label3 = new System.Windows.Forms.Label();
         this.m_tvLibretto = new System.Windows.Forms.TreeView();
         this.m_txtDescription = new System.Windows.Forms.Label();
         this.label7 = new System.Windows.Forms.Label();
         this.label5 = new System.Windows.Forms.Label();
         m_btnOk = new System.Windows.Forms.Button();
         m_btnGo = new System.Windows.Forms.Button();
         m_btnInsertPoint = new System.Windows.Forms.Button();
         m_btnSearchPF = new System.Windows.Forms.Button();
         this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.salvaKmlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
         this.esciToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.menuStrip1.SuspendLayout();
         this.contextMenuStrip1.SuspendLayout();
         this.panel2.SuspendLayout();
         this.m_pnlSearch.SuspendLayout();
         this.m_pnlGoogle.SuspendLayout();
         this.panel1.SuspendLayout();
         this.m_pnlInsertPoint.SuspendLayout();
         this.SuspendLayout();
         // 
         // menuStrip1
         // 
         this.menuStrip1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
         this.menuStrip1.Font = new System.Drawing.Font("Lucida Sans Unicode", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.opzioniToolStripMenuItem,
            this.layersToolStripMenuItem});
         this.menuStrip1.Location = new System.Drawing.Point(0, 0);
         this.menuStrip1.Name = "menuStrip1";
         this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
         this.menuStrip1.Size = new System.Drawing.Size(978, 24);
         this.menuStrip1.TabIndex = 253;
         this.menuStrip1.Text = "menuStrip1";
         // 
         // opzioniToolStripMenuItem
         // 
         this.opzioniToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuStatusBar,
            this.m_mnuGrid,
            this.m_mnuAtmosph,
            this.m_mnuNavigation});
         this.opzioniToolStripMenuItem.Name = "opzioniToolStripMenuItem";
         this.opzioniToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
         this.opzioniToolStripMenuItem.Text = "Opzioni";
         // 
         // layersToolStripMenuItem
         // 
         this.layersToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuTerr,
            this.m_mnuRoad,
            this.m_mnuBuild,
            this.m_mnuBorder});
         this.layersToolStripMenuItem.Name = "layersToolStripMenuItem";
         this.layersToolStripMenuItem.Size = new System.Drawing.Size(54, 20);
         this.layersToolStripMenuItem.Text = "Layers";
         // 
         // m_mnuStatusBar
         // 
         this.m_mnuStatusBar.Checked = true;
         this.m_mnuStatusBar.CheckOnClick = true;
         this.m_mnuStatusBar.CheckState = System.Windows.Forms.CheckState.Checked;
         this.m_mnuStatusBar.Name = "m_mnuStatusBar";
         this.m_mnuStatusBar.Size = new System.Drawing.Size(153, 22);
         this.m_mnuStatusBar.Text = "Barra di Stato";
         this.m_mnuStatusBar.CheckStateChanged += new System.EventHandler(this.m_mnuStatusBar_CheckStateChanged);
         // 
         // m_mnuGrid
         // 
         this.m_mnuGrid.CheckOnClick = true;
         this.m_mnuGrid.Name = "m_mnuGrid";
         this.m_mnuGrid.Size = new System.Drawing.Size(153, 22);
         this.m_mnuGrid.Text = "Griglia";
         this.m_mnuGrid.CheckStateChanged += new System.EventHandler(this.m_mnuGrid_CheckStateChanged);
         // 
         // m_mnuAtmosph
         // 
         this.m_mnuAtmosph.Checked = true;
         this.m_mnuAtmosph.CheckOnClick = true;
         this.m_mnuAtmosph.CheckState = System.Windows.Forms.CheckState.Checked;
         this.m_mnuAtmosph.Name = "m_mnuAtmosph";
         this.m_mnuAtmosph.Size = new System.Drawing.Size(153, 22);
         this.m_mnuAtmosph.Text = "Atmosfera";
         this.m_mnuAtmosph.CheckStateChanged += new System.EventHandler(this.m_mnuAtmosph_CheckStateChanged);
         // 
         // m_mnuNavigation
         // 
         this.m_mnuNavigation.Checked = true;
         this.m_mnuNavigation.CheckOnClick = true;
         this.m_mnuNavigation.CheckState = System.Windows.Forms.CheckState.Checked;
         this.m_mnuNavigation.Name = "m_mnuNavigation";
         this.m_mnuNavigation.Size = new System.Drawing.Size(153, 22);
         this.m_mnuNavigation.Text = "Navigazione";
         this.m_mnuNavigation.CheckStateChanged += new System.EventHandler(this.m_mnuNavigation_CheckStateChanged);
         // 
         // m_mnuTerr
         // 
         this.m_mnuTerr.Checked = true;
         this.m_mnuTerr.CheckOnClick = true;
         this.m_mnuTerr.CheckState = System.Windows.Forms.CheckState.Checked;
         this.m_mnuTerr.Name = "m_mnuTerr";
         this.m_mnuTerr.Size = new System.Drawing.Size(186, 22);
         this.m_mnuTerr.Text = "Terreno";
         this.m_mnuTerr.CheckStateChanged += new System.EventHandler(this.m_mnuTerr_CheckStateChanged);
         // 
         // m_mnuRoad
         // 
         this.m_mnuRoad.Checked = true;
         this.m_mnuRoad.CheckOnClick = true;
         this.m_mnuRoad.CheckState = System.Windows.Forms.CheckState.Checked;
         this.m_mnuRoad.Name = "m_mnuRoad";
         this.m_mnuRoad.Size = new System.Drawing.Size(186, 22);
         this.m_mnuRoad.Text = "Strade";
         this.m_mnuRoad.CheckStateChanged += new System.EventHandler(this.m_mnuRoad_CheckStateChanged);
         // 
         // m_mnuBuild
         // 
         this.m_mnuBuild.CheckOnClick = true;
         this.m_mnuBuild.Name = "m_mnuBuild";
         this.m_mnuBuild.Size = new System.Drawing.Size(186, 22);
         this.m_mnuBuild.Text = "Edifici";
         this.m_mnuBuild.CheckStateChanged += new System.EventHandler(this.m_mnuBuild_CheckStateChanged);
         // 
         // m_mnuBorder
         // 
         this.m_mnuBorder.Checked = true;
         this.m_mnuBorder.CheckOnClick = true;
         this.m_mnuBorder.CheckState = System.Windows.Forms.CheckState.Checked;
         this.m_mnuBorder.Name = "m_mnuBorder";
         this.m_mnuBorder.Size = new System.Drawing.Size(186, 22);
         this.m_mnuBorder.Text = "Confini ed Etichette";
         this.m_mnuBorder.CheckStateChanged += new System.EventHandler(this.m_mnuBorder_CheckStateChanged);
         // 
         // contextMenuStrip1
         // 
         this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuAssCoordinate,
            this.m_mnuModify,
            this.eliminaToolStripMenuItem});
         this.contextMenuStrip1.Name = "contextMenuStrip1";
         this.contextMenuStrip1.Size = new System.Drawing.Size(238, 70);
         // 
         // m_mnuAssCoordinate
         // 
         this.m_mnuAssCoordinate.Name = "m_mnuAssCoordinate";
         this.m_mnuAssCoordinate.Size = new System.Drawing.Size(237, 22);
         this.m_mnuAssCoordinate.Text = "Assegna coordinate selezionate";
         this.m_mnuAssCoordinate.Click += new System.EventHandler(this.m_mnuAssCoordinate_Click);
         // 
         // m_mnuModify
         // 
         this.m_mnuModify.Name = "m_mnuModify";
         this.m_mnuModify.Size = new System.Drawing.Size(237, 22);
         this.m_mnuModify.Text = "Modifica";
         this.m_mnuModify.Click += new System.EventHandler(this.m_mnuModify_Click);
         // 
         // eliminaToolStripMenuItem
         // 
         this.eliminaToolStripMenuItem.Name = "eliminaToolStripMenuItem";
         this.eliminaToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
         this.eliminaToolStripMenuItem.Text = "Elimina";
         this.eliminaToolStripMenuItem.Click += new System.EventHandler(this.eliminaToolStripMenuItem_Click);
         // 
         // imageList1
         // 
         this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
         this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
         this.imageList1.Images.SetKeyName(0, "statio2_16x16.BMP");
         this.imageList1.Images.SetKeyName(1, "epiphany-bookmarks_16x16.png");
         this.imageList1.Images.SetKeyName(2, "point16x16.BMP");
         // 
         // panel2
         // 
         this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.panel2.Controls.Add(this.m_pnlSearch);
         this.panel2.Controls.Add(this.m_pnlGoogle);
         this.panel2.Location = new System.Drawing.Point(279, 25);
         this.panel2.Name = "panel2";
         this.panel2.Size = new System.Drawing.Size(699, 681);
         this.panel2.TabIndex = 281;
         this.panel2.MouseEnter += new System.EventHandler(this.panel2_MouseEnter);
         // 
         // m_pnlSearch
         // 
         this.m_pnlSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.m_pnlSearch.BackColor = System.Drawing.Color.Gainsboro;
         this.m_pnlSearch.BorderColor = System.Drawing.Color.DarkGray;
         this.m_pnlSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.m_pnlSearch.BorderWidth = 1;
         this.m_pnlSearch.ColorA = System.Drawing.Color.WhiteSmoke;
         this.m_pnlSearch.ColorB = System.Drawing.Color.White;
         this.m_pnlSearch.Controls.Add(m_btnGo);
         this.m_pnlSearch.Controls.Add(this.label8);
         this.m_pnlSearch.Controls.Add(this.m_txtLocation);
         this.m_pnlSearch.Controls.Add(this.label4);
         this.m_pnlSearch.Location = new System.Drawing.Point(8, 9);
         this.m_pnlSearch.Name = "m_pnlSearch";
         this.m_pnlSearch.Size = new System.Drawing.Size(680, 36);
         this.m_pnlSearch.TabIndex = 282;
         // 
         // m_btnGo
         // 
         m_btnGo.Anchor = System.Windows.Forms.AnchorStyles.Right;
         m_btnGo.BackColor = System.Drawing.Color.DarkGray;
         m_btnGo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         m_btnGo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_btnGo.ForeColor = System.Drawing.Color.White;
         m_btnGo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         m_btnGo.Location = new System.Drawing.Point(617, 6);
         m_btnGo.Name = "m_btnGo";
         m_btnGo.Size = new System.Drawing.Size(55, 23);
         m_btnGo.TabIndex = 1;
         m_btnGo.Text = "Vai";
         m_btnGo.UseVisualStyleBackColor = false;
         m_btnGo.Click += new System.EventHandler(this.m_btnGo_Click);
         // 
         // label8
         // 
         this.label8.AutoSize = true;
         this.label8.BackColor = System.Drawing.Color.Transparent;
         this.label8.Font = new System.Drawing.Font("Lucida Sans Unicode", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.label8.ForeColor = System.Drawing.Color.DimGray;
         this.label8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         this.label8.Location = new System.Drawing.Point(3, 7);
         this.label8.Name = "label8";
         this.label8.Size = new System.Drawing.Size(69, 18);
         this.label8.TabIndex = 279;
         this.label8.Text = "Località:";
         // 
         // m_txtLocation
         // 
         this.m_txtLocation.Anchor = System.Windows.Forms.AnchorStyles.Right;
         this.m_txtLocation.Location = new System.Drawing.Point(379, 7);
         this.m_txtLocation.Name = "m_txtLocation";
         this.m_txtLocation.Size = new System.Drawing.Size(232, 20);
         this.m_txtLocation.TabIndex = 0;
         this.m_txtLocation.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_txtLocation_KeyUp);
         // 
         // label4
         // 
         this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
         this.label4.AutoSize = true;
         this.label4.BackColor = System.Drawing.Color.Transparent;
         this.label4.Font = new System.Drawing.Font("Lucida Sans Unicode", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.label4.ForeColor = System.Drawing.SystemColors.ControlText;
         this.label4.Location = new System.Drawing.Point(96, 10);
         this.label4.Name = "label4";
         this.label4.Size = new System.Drawing.Size(277, 15);
         this.label4.TabIndex = 276;
         this.label4.Text = "Ad es. New York oppure 40°45\'15.81 -73°59\'11.27";
         // 
         // m_pnlGoogle
         // 
         this.m_pnlGoogle.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.m_pnlGoogle.BorderColor = System.Drawing.Color.DarkGray;
         this.m_pnlGoogle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.m_pnlGoogle.BorderWidth = 1;
         this.m_pnlGoogle.ColorA = System.Drawing.Color.White;
         this.m_pnlGoogle.ColorB = System.Drawing.Color.White;
         this.m_pnlGoogle.Controls.Add(this.webBrowserGe);
         this.m_pnlGoogle.Location = new System.Drawing.Point(8, 51);
         this.m_pnlGoogle.Name = "m_pnlGoogle";
         this.m_pnlGoogle.Size = new System.Drawing.Size(680, 620);
         this.m_pnlGoogle.TabIndex = 194;
         // 
         // webBrowserGe
         // 
         this.webBrowserGe.Dock = System.Windows.Forms.DockStyle.Fill;
         this.webBrowserGe.Location = new System.Drawing.Point(0, 0);
         this.webBrowserGe.MinimumSize = new System.Drawing.Size(20, 20);
         this.webBrowserGe.Name = "webBrowserGe";
         this.webBrowserGe.Size = new System.Drawing.Size(678, 618);
         this.webBrowserGe.TabIndex = 0;
         // 
         // panel1
         // 
         this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Left)));
         this.panel1.BorderColor = System.Drawing.Color.DarkGray;
         this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.panel1.BorderWidth = 1;
         this.panel1.ColorA = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
         this.panel1.ColorB = System.Drawing.Color.White;
         this.panel1.Controls.Add(this.m_pnlInsertPoint);
         this.panel1.Controls.Add(this.m_tvLibretto);
         this.panel1.Controls.Add(this.m_txtDescription);
         this.panel1.Controls.Add(this.label7);
         this.panel1.Controls.Add(this.label5);
         this.panel1.Controls.Add(m_btnOk);
         this.panel1.Location = new System.Drawing.Point(9, 34);
         this.panel1.Name = "panel1";
         this.panel1.Size = new System.Drawing.Size(269, 662);
         this.panel1.TabIndex = 193;
         this.panel1.MouseEnter += new System.EventHandler(this.panel1_MouseEnter);
         // 
         // m_pnlInsertPoint
         // 
         this.m_pnlInsertPoint.BackColor = System.Drawing.Color.Transparent;
         this.m_pnlInsertPoint.Controls.Add(this.label2);
         this.m_pnlInsertPoint.Controls.Add(m_btnSearchPF);
         this.m_pnlInsertPoint.Controls.Add(this.m_lvPoints);
         this.m_pnlInsertPoint.Controls.Add(this.label6);
         this.m_pnlInsertPoint.Controls.Add(this.m_txtLatitude);
         this.m_pnlInsertPoint.Controls.Add(m_btnInsertPoint);
         this.m_pnlInsertPoint.Controls.Add(this.label1);
         this.m_pnlInsertPoint.Controls.Add(this.m_txtLongitude);
         this.m_pnlInsertPoint.Controls.Add(this.m_txtName);
         this.m_pnlInsertPoint.Controls.Add(this.label3);
         this.m_pnlInsertPoint.Location = new System.Drawing.Point(3, 255);
         this.m_pnlInsertPoint.Name = "m_pnlInsertPoint";
         this.m_pnlInsertPoint.Size = new System.Drawing.Size(261, 226);
         this.m_pnlInsertPoint.TabIndex = 291;
         // 
         // label2
         // 
         this.label2.AutoSize = true;
         this.label2.BackColor = System.Drawing.Color.Transparent;
         this.label2.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.label2.Location = new System.Drawing.Point(4, 4);
         this.label2.Name = "label2";
         this.label2.Size = new System.Drawing.Size(78, 16);
         this.label2.TabIndex = 287;
         this.label2.Text = "Punto Selez.";
         // 
         // m_btnSearchPF
         // 
         m_btnSearchPF.BackColor = System.Drawing.Color.DarkGray;
         m_btnSearchPF.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         m_btnSearchPF.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_btnSearchPF.ForeColor = System.Drawing.Color.White;
         m_btnSearchPF.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         m_btnSearchPF.Location = new System.Drawing.Point(31, 82);
         m_btnSearchPF.Name = "m_btnSearchPF";
         m_btnSearchPF.Size = new System.Drawing.Size(125, 23);
         m_btnSearchPF.TabIndex = 290;
         m_btnSearchPF.Text = "Ricarica PF dalla TAF";
         m_btnSearchPF.UseVisualStyleBackColor = false;
         m_btnSearchPF.Click += new System.EventHandler(this.m_btnSearchPF_Click);
         // 
         // m_lvPoints
         // 
         this.m_lvPoints.BackColor = System.Drawing.Color.White;
         this.m_lvPoints.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader14,
            this.columnHeader5});
         this.m_lvPoints.ContextMenuStrip = this.contextMenuStrip1;
         this.m_lvPoints.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.m_lvPoints.FullRowSelect = true;
         this.m_lvPoints.GridLines = true;
         this.m_lvPoints.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
         this.m_lvPoints.Location = new System.Drawing.Point(4, 135);
         this.m_lvPoints.MultiSelect = false;
         this.m_lvPoints.Name = "m_lvPoints";
         this.m_lvPoints.Size = new System.Drawing.Size(252, 88);
         this.m_lvPoints.TabIndex = 258;
         this.m_lvPoints.UseCompatibleStateImageBehavior = false;
         this.m_lvPoints.View = System.Windows.Forms.View.Details;
         this.m_lvPoints.DoubleClick += new System.EventHandler(this.m_lvPoints_DoubleClick);
         this.m_lvPoints.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_lvPoints_KeyUp);
         // 
         // columnHeader14
         // 
         this.columnHeader14.Text = "Nome";
         this.columnHeader14.Width = 92;
         // 
         // columnHeader5
         // 
         this.columnHeader5.Text = "Latitudine e Longitudine";
         this.columnHeader5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         this.columnHeader5.Width = 137;
         // 
         // label6
         // 
         this.label6.AutoSize = true;
         this.label6.BackColor = System.Drawing.Color.Transparent;
         this.label6.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.label6.Location = new System.Drawing.Point(4, 113);
         this.label6.Name = "label6";
         this.label6.Size = new System.Drawing.Size(135, 16);
         this.label6.TabIndex = 288;
         this.label6.Text = "Punti di appoggio GPS";
         // 
         // m_txtLatitude
         // 
         this.m_txtLatitude.BackColor = System.Drawing.Color.White;
         this.m_txtLatitude.Location = new System.Drawing.Point(83, 30);
         this.m_txtLatitude.Name = "m_txtLatitude";
         this.m_txtLatitude.RightToLeft = System.Windows.Forms.RightToLeft.No;
         this.m_txtLatitude.Size = new System.Drawing.Size(173, 20);
         this.m_txtLatitude.TabIndex = 2;
         // 
         // m_btnInsertPoint
         // 
         m_btnInsertPoint.BackColor = System.Drawing.Color.DarkGray;
         m_btnInsertPoint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         m_btnInsertPoint.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_btnInsertPoint.ForeColor = System.Drawing.Color.White;
         m_btnInsertPoint.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         m_btnInsertPoint.Location = new System.Drawing.Point(162, 82);
         m_btnInsertPoint.Name = "m_btnInsertPoint";
         m_btnInsertPoint.Size = new System.Drawing.Size(95, 23);
         m_btnInsertPoint.TabIndex = 289;
         m_btnInsertPoint.Text = "Registra Punto";
         m_btnInsertPoint.UseVisualStyleBackColor = false;
         m_btnInsertPoint.Click += new System.EventHandler(this.m_btnInsertPoint_Click);
         // 
         // label1
         // 
         this.label1.AutoSize = true;
         this.label1.BackColor = System.Drawing.Color.Transparent;
         this.label1.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.label1.Location = new System.Drawing.Point(4, 31);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(64, 16);
         this.label1.TabIndex = 265;
         this.label1.Text = "Latitudine";
         // 
         // m_txtLongitude
         // 
         this.m_txtLongitude.BackColor = System.Drawing.Color.White;
         this.m_txtLongitude.Location = new System.Drawing.Point(83, 56);
         this.m_txtLongitude.Name = "m_txtLongitude";
         this.m_txtLongitude.RightToLeft = System.Windows.Forms.RightToLeft.No;
         this.m_txtLongitude.Size = new System.Drawing.Size(173, 20);
         this.m_txtLongitude.TabIndex = 3;
         // 
         // m_txtName
         // 
         this.m_txtName.BackColor = System.Drawing.Color.White;
         this.m_txtName.Location = new System.Drawing.Point(83, 3);
         this.m_txtName.Name = "m_txtName";
         this.m_txtName.ReadOnly = true;
         this.m_txtName.RightToLeft = System.Windows.Forms.RightToLeft.No;
         this.m_txtName.Size = new System.Drawing.Size(173, 20);
         this.m_txtName.TabIndex = 1;
         // 
         // label3
         // 
         this.label3.AutoSize = true;
         this.label3.BackColor = System.Drawing.Color.Transparent;
         this.label3.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.label3.Location = new System.Drawing.Point(4, 57);
         this.label3.Name = "label3";
         this.label3.Size = new System.Drawing.Size(74, 16);
         this.label3.TabIndex = 270;
         this.label3.Text = "Longitudine";
         // 
         // m_tvLibretto
         // 
         this.m_tvLibretto.ImageIndex = 0;
         this.m_tvLibretto.ImageList = this.imageList1;
         this.m_tvLibretto.LineColor = System.Drawing.Color.DarkGray;
         this.m_tvLibretto.Location = new System.Drawing.Point(7, 30);
         this.m_tvLibretto.Name = "m_tvLibretto";
         treeNode1.ImageKey = "epiphany-bookmarks_16x16.png";
         treeNode1.Name = "Libretto";
         treeNode1.SelectedImageKey = "epiphany-bookmarks_16x16.png";
         treeNode1.Text = "Libretto";
         this.m_tvLibretto.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1});
         this.m_tvLibretto.SelectedImageIndex = 0;
         this.m_tvLibretto.Size = new System.Drawing.Size(252, 223);
         this.m_tvLibretto.TabIndex = 0;
         this.m_tvLibretto.DoubleClick += new System.EventHandler(this.m_tvLibretto_DoubleClick);
         this.m_tvLibretto.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.m_tvLibretto_AfterSelect);
         // 
         // m_txtDescription
         // 
         this.m_txtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.m_txtDescription.BackColor = System.Drawing.Color.Transparent;
         this.m_txtDescription.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.m_txtDescription.ForeColor = System.Drawing.Color.DimGray;
         this.m_txtDescription.Location = new System.Drawing.Point(6, 538);
         this.m_txtDescription.Name = "m_txtDescription";
         this.m_txtDescription.Size = new System.Drawing.Size(257, 122);
         this.m_txtDescription.TabIndex = 279;
         this.m_txtDescription.Text = "Inserire il nome della località che stai cercando, oppure la relativa latitudine " +
             "e longitudine.";
         // 
         // label7
         // 
         this.label7.AutoSize = true;
         this.label7.BackColor = System.Drawing.Color.Transparent;
         this.label7.Font = new System.Drawing.Font("Lucida Sans Unicode", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.label7.ForeColor = System.Drawing.Color.DimGray;
         this.label7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         this.label7.Location = new System.Drawing.Point(6, 7);
         this.label7.Name = "label7";
         this.label7.Size = new System.Drawing.Size(67, 18);
         this.label7.TabIndex = 278;
         this.label7.Text = "Libretto";
         // 
         // label5
         // 
         this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.label5.AutoSize = true;
         this.label5.BackColor = System.Drawing.Color.Transparent;
         this.label5.Font = new System.Drawing.Font("Lucida Sans Unicode", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.label5.ForeColor = System.Drawing.Color.DimGray;
         this.label5.Location = new System.Drawing.Point(6, 514);
         this.label5.Name = "label5";
         this.label5.Size = new System.Drawing.Size(101, 18);
         this.label5.TabIndex = 273;
         this.label5.Text = "Guida rapida";
         // 
         // m_btnOk
         // 
         m_btnOk.BackColor = System.Drawing.Color.DarkGray;
         m_btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         m_btnOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         m_btnOk.ForeColor = System.Drawing.Color.White;
         m_btnOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         m_btnOk.Location = new System.Drawing.Point(135, 487);
         m_btnOk.Name = "m_btnOk";
         m_btnOk.Size = new System.Drawing.Size(124, 23);
         m_btnOk.TabIndex = 5;
         m_btnOk.Text = "Visualizza Libretto >>";
         m_btnOk.UseVisualStyleBackColor = false;
         m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
         // 
         // fileToolStripMenuItem
         // 
         this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.salvaKmlToolStripMenuItem,
            this.esciToolStripMenuItem});
         this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
         this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
         this.fileToolStripMenuItem.Text = "File";
         // 
         // salvaKmlToolStripMenuItem
         // 
         this.salvaKmlToolStripMenuItem.Name = "salvaKmlToolStripMenuItem";
         this.salvaKmlToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
         this.salvaKmlToolStripMenuItem.Text = "Salva Kml";
         this.salvaKmlToolStripMenuItem.Click += new System.EventHandler(this.salvaKmlToolStripMenuItem_Click);
         // 
         // saveFileDialog1
         // 
         this.saveFileDialog1.Filter = "Kml files|*.kml";
         // 
         // esciToolStripMenuItem
         // 
         this.esciToolStripMenuItem.Name = "esciToolStripMenuItem";
         this.esciToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
         this.esciToolStripMenuItem.Text = "Esci";
         this.esciToolStripMenuItem.Click += new System.EventHandler(this.esciToolStripMenuItem_Click);
         // 
         // AnpGoogleEarthDlg
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackColor = System.Drawing.Color.White;
         this.ClientSize = new System.Drawing.Size(978, 705);
         this.Controls.Add(this.panel2);
         this.Controls.Add(this.panel1);
         this.Controls.Add(this.menuStrip1);
         this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
         this.MainMenuStrip = this.menuStrip1;
         this.MinimizeBox = false;
         this.MinimumSize = new System.Drawing.Size(986, 739);
         this.Name = "AnpGoogleEarthDlg";
         this.Text = "Analist - Visualizza Libretto in Google Earth";
         this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
         this.Load += new System.EventHandler(this.AnpGoogleEarthDlg_Load);
         this.menuStrip1.ResumeLayout(false);
         this.menuStrip1.PerformLayout();
         this.contextMenuStrip1.ResumeLayout(false);
         this.panel2.ResumeLayout(false);
         this.m_pnlSearch.ResumeLayout(false);
         this.m_pnlSearch.PerformLayout();
         this.m_pnlGoogle.ResumeLayout(false);
         this.panel1.ResumeLayout(false);
         this.panel1.PerformLayout();
         this.m_pnlInsertPoint.ResumeLayout(false);
         this.m_pnlInsertPoint.PerformLayout();
         this.ResumeLayout(false);
         this.PerformLayout();

      }
      #endregion

      #region Costruttori e Distruttori

      /// <summary>
      /// Costruttore di <see cref="AnpGoogleEarthDlg"/>
      /// </summary>
      public AnpGoogleEarthDlg()
      {
         // Builds all controls and wires their events; it does not load data, which happens later
         // in the Load handler.
         InitializeComponent();
      }

      #endregion

      #region Metodi Privati
      /// <summary>
      /// Esegue l'invocazione dello script javascript della pagina
      /// </summary>
      /// <param name="function">funzione da invocare</param>
      /// <param name="args">parametri della funzione</param>
      private void invoke_javascript(string function, object[] args)
      {
         // Calls made before the page is ready are dropped silently, with no queuing, so a caller
         // that needs its effect must be repeated after geReady.
         if (geIsReady)
            webBrowserGe.Document.InvokeScript(function, args);
      }

      /// <summary>
      /// Esegue l'invocazione verso javascript della pagina
      /// per applicare le opzioni impostate
      /// </summary>
      private void invoke_toggleGeOptions()
      {
         if (geIsReady)
         {
            // Arguments are positional for the page's toggleGeOptions: the first, second, fifth
            // and seventh follow the Opzioni menu checks, while the third and fourth are always
            // false and the sixth always true.
            Object[] objArray = { m_mnuStatusBar.Checked, m_mnuGrid.Checked, false, false, m_mnuAtmosph.Checked, true, m_mnuNavigation.Checked };
            webBrowserGe.Document.InvokeScript("toggleGeOptions", objArray);
         }
      }

      /// <summary>
      /// Esegue l'invocazione verso javascript della pagina
      /// per applicare le proprietà layers
      /// </summary>
      private void invoke_toggleGeLayers()
      {
         if (geIsReady)
         {
            // The order here is terrain, roads, borders, buildings, which differs from the menu
            // order (buildings before borders); any change must keep matching the page function's
            // parameter order.
            Object[] objArray = { m_mnuTerr.Checked, m_mnuRoad.Checked, m_mnuBorder.Checked, m_mnuBuild.Checked };
            webBrowserGe.Document.InvokeScript("toggleGeLayers", objArray);
         }
      }

      /// <summary>
      /// Esegue l'invocazione verso javascript della pagina
      /// per caricare un KML interno 
      /// </summary>
      /// <param name="csKml"></param>
      private void invoke_loadStringKml(string csKml)
      {
         if (geIsReady)
         {
            // An empty KML string ends the call before anything reaches the page, so a failed
            // conversion that leaves the string empty shows nothing.
            if (csKml.Length == 0)
               return;

            // The KML is handed to the page first; the same text is then parsed locally only to
            // decide where the view should move.
            webBrowserGe.Document.InvokeScript("parseKmlFromTextarea", new String[] { csKml });
            string lat = "";
            string lon = "";
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the KML are not fetched
            // while parsing.
            doc.XmlResolver = null;
            doc.LoadXml(csKml);
            XmlNodeList tmplist;
            // Only the first longitude element in document order is used, whatever its parent, and
            // the same holds for latitude below; a missing element leaves the string empty.
            tmplist = doc.GetElementsByTagName("longitude");
            if (tmplist.Count > 0)
               lon = tmplist[0].InnerText;

            tmplist = doc.GetElementsByTagName("latitude");
            if (tmplist.Count > 0)
               lat = tmplist[0].InnerText;

            // toggleView gets latitude and longitude as numbers and three further values as
            // strings; the last one here is "1500", whereas the single-point view in
            // m_tvLibretto_DoubleClick sends "30".
            object[] args = { AnUtil.ConvertToDouble(lat), AnUtil.ConvertToDouble(lon), "0", "0", "1500" };
            webBrowserGe.Document.InvokeScript("toggleView", args);
         }
      }

      /// <summary>
      /// Esegue l'invocazione verso javascript della pagina
      /// per caricare un KML network 
      /// </summary>
      /// <param name="uri"></param>
      private void invoke_loadNetworkLink(string uri)
      {
         if (geIsReady)
         {
            // A missing file ends the call silently, with no message to the user.
            if (!File.Exists(uri))
               return;

            // The file is read twice: once as raw text for the page and once, just below, through
            // XmlDocument.Load to extract the coordinates.
            StreamReader oReader = new StreamReader(uri);
            string csKml = oReader.ReadToEnd();
            oReader.Close();
            webBrowserGe.Document.InvokeScript("parseKmlFromTextarea", new String[] { csKml });
            string lat = "";
            string lon = "";
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(uri);
            XmlNodeList tmplist;
            tmplist = doc.GetElementsByTagName("longitude");
            if (tmplist.Count > 0)
               lon = tmplist[0].InnerText;

            tmplist = doc.GetElementsByTagName("latitude");
            if (tmplist.Count > 0)
               lat = tmplist[0].InnerText;

            // Builds a "lat, lon" string in DMS form and sends it to toggleGeLocation, the same
            // entry point FindLocation uses for typed searches.
            string loc = AnConvertAngle.DegToDms(AnUtil.ConvertToDouble(lat)) + ", " + AnConvertAngle.DegToDms(AnUtil.ConvertToDouble(lon));
            webBrowserGe.Document.InvokeScript("toggleGeLocation", new String[] { loc });
         }
      }

      #endregion

      #region Codice d'Inizializzazione

      /// <summary>
      /// Inizializza il dialogo
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void AnpGoogleEarthDlg_Load(object sender, EventArgs e)
      {
         // Navigation is started before the book is read; the page reports readiness later through
         // geReady, which then loads the book into the globe.
         InitNavigate();
         Startgoogle();
      }

      /// <summary>
      /// Carica i punti di appoggio
      /// </summary>
      public void Startgoogle()
      {

         // Fills m_cLibretto and the tree from the temporary XML; on a missing file it closes the
         // dialog instead.
         ReadPoints();
         // Without the book file ReadPoints has closed the dialog: there is nothing to load.
         if (IsDisposed)
            return;
         // Without a GPS station the book's points must get coordinates by name lookup; with one,
         // the insertion panel is hidden and the tree grows by 226 pixels, the panel's height,
         // e.g. from 223 to 449 pixels high.
         if (!m_cLibretto.IsGps())
         {
            StartSearchPF();
         }
         else
         {
            m_pnlInsertPoint.Visible = false;
            m_tvLibretto.Size = new System.Drawing.Size(m_tvLibretto.Size.Width, m_tvLibretto.Size.Height + 226);
         }
         // Puts the cursor in the location search box so the user can type a place right away.
         m_txtLocation.Focus();
      }
      /// <summary>
      /// Inizializza la finestra del browser
      /// </summary>
      private void InitNavigate()
      {
         // Disables the browser's own context menu, shortcuts and drag-and-drop, so the page
         // behaves as a fixed part of the dialog.
         webBrowserGe.IsWebBrowserContextMenuEnabled = false;
         webBrowserGe.WebBrowserShortcutsEnabled = false;
         webBrowserGe.AllowWebBrowserDrop = false;
         // Exposes this form to page script as window.external; this is why the class is marked
         // ComVisible, and why geReady, geFailed and geEvent are public.
         webBrowserGe.ObjectForScripting = this;
         webBrowserGe.Url = new Uri(AnCommon.FileGEPath);
         // Pumps pending messages so the navigation starts before Startgoogle runs its blocking
         // work.
         Application.DoEvents();
      }

      /// <summary>
      /// Se nel libretto non esiste il gps 
      /// allora ricerca le coordinate wgs84 partendo dal nome del punto.. ad esempio PF
      /// </summary>
      private void StartSearchPF()
      {
         // The progress window is shown modeless and DoEvents lets it paint before SearchPF blocks
         // the UI thread with web service calls.
         AnProgressBar2 cProgress = new AnProgressBar2("Caricamento Punti", "Ricerca Coordinate Punti Fiduciali in corso...");
         cProgress.Show(this);
         Application.DoEvents();
         this.Focus();
         SearchPF();
         cProgress.Close();
         // Matches the two-point minimum in m_btnOk_Click; if the page is not ready yet the KML is
         // dropped here, but geReady repeats the load through m_btnOk_Click.
         if (m_cSelectedPoints.Count >= 2)
         {
            LoadPointsInGoogle();
         }

      }
      #endregion

      #region Eventi in Arrivo da javascript

      /// <summary>
      /// Disponibile in GE ed Inizializzato
      /// </summary>
      /// <param name="earthVersion"></param>
      /// <param name="pluginVersion"></param>
      /// <param name="apiVersion"></param>
      public void geReady(String earthVersion, String pluginVersion, String apiVersion)
      {

         // The flag must be set before the calls below, since each of them returns without effect
         // while it is false.
         geIsReady = true;
         // Pushes the current menu checks to the page, so options changed before the page was
         // ready still take effect.
         invoke_toggleGeOptions();
         invoke_toggleGeLayers();
         // Loads the book as if the button were pressed; for a non-GPS book with fewer than two
         // located points this shows the warning instead.
         m_btnOk_Click(null, null);
      }
      /// <summary>
      /// Fallimento
      /// </summary>
      public void geFailed()
      {
         // Only informs the user; geIsReady stays false, so later script calls keep being ignored.
         System.Windows.Forms.MessageBox.Show("The plug-in has failed to load, try pressing the refreh button", "Ge Error!");
      }

      /// <summary>
      /// evento di lettura coordinate dati mouse click
      /// </summary>
      /// <param name="time"></param>
      /// <param name="type"></param>
      /// <param name="sX"></param>
      /// <param name="sY"></param>
      /// <param name="cX"></param>
      /// <param name="cY"></param>
      /// <param name="screenLat"></param>
      /// <param name="screenLong"></param>
      /// <param name="screenAlt"></param>
      public void geEvent(String time, String type, String sX, String sY, String cX, String cY, String screenLat, String screenLong, String screenAlt)
      {
         // The page sends the clicked position as strings. The text boxes get DMS text, and
         // InsertPoint and m_mnuAssCoordinate_Click re-read those boxes, so a user's manual edit
         // takes precedence over the click.
         m_dLatitudineSelected = AnUtil.ConvertToDouble(screenLat);
         // Converts to DMS text because InsertPoint and m_mnuAssCoordinate_Click validate and
         // parse that text format.
         m_txtLatitude.Text = AnConvertAngle.DegToDms(m_dLatitudineSelected);
         m_dLongitudeSelected = AnUtil.ConvertToDouble(screenLong);
         m_txtLongitude.Text = AnConvertAngle.DegToDms(m_dLongitudeSelected);
      }

      #endregion

      #region Eventi dialogo
      /// <summary>
      /// All four Opzioni items resend the complete option set, not only the item that changed.
      /// </summary>
      private void m_mnuStatusBar_CheckStateChanged(object sender, EventArgs e)
      {
         invoke_toggleGeOptions();
      }

      private void m_mnuGrid_CheckStateChanged(object sender, EventArgs e)
      {
         invoke_toggleGeOptions();
      }

      private void m_mnuAtmosph_CheckStateChanged(object sender, EventArgs e)
      {
         invoke_toggleGeOptions();
      }

      private void m_mnuNavigation_CheckStateChanged(object sender, EventArgs e)
      {
         invoke_toggleGeOptions();
      }

      /// <summary>
      /// All four Layers items resend the complete layer set through invoke_toggleGeLayers.
      /// </summary>
      private void m_mnuTerr_CheckStateChanged(object sender, EventArgs e)
      {
         invoke_toggleGeLayers();
      }

      private void m_mnuRoad_CheckStateChanged(object sender, EventArgs e)
      {
         invoke_toggleGeLayers();
      }

      private void m_mnuBuild_CheckStateChanged(object sender, EventArgs e)
      {
         invoke_toggleGeLayers();
      }

      private void m_mnuBorder_CheckStateChanged(object sender, EventArgs e)
      {
         invoke_toggleGeLayers();
      }
      #endregion

      #region codice di gestione

      /// <summary>
      /// lettura del xml
      /// </summary>
      private void ReadPoints()
      {
         // A fresh book is created on each call, so earlier data is discarded rather than merged.
         m_cLibretto = new Libretto();
         string filename = AnCommon.FileXmlTmpPath;
         // Without the temporary file the dialog closes itself; Startgoogle checks IsDisposed
         // afterwards to stop there.
         if (!File.Exists(filename))
         {
            AnUtil.AnpMessageError("Errore nella lettura dei punti impossibile continiare");
            this.Close();
            return;
         }
         XmlDocument cXmlDocument = new XmlDocument();
         cXmlDocument.XmlResolver = null;
         cXmlDocument.Load(filename);
         // Matches Stazione elements at any depth by exact name; StazioneGps elements are a
         // different name and are read separately below.
         XmlNodeList xlStazioni = cXmlDocument.GetElementsByTagName("Stazione");
         //PUNTI DI STAZIONE
         foreach (XmlNode xnStazione in xlStazioni)
         {
            AnStazione cStazione = new AnStazione();
            // The station is added before its children are read, so a Stazione with no recognised
            // children still appears, with default values.
            m_cLibretto.Stazioni.Add(cStazione);
            // Child names are compared case-sensitively and unknown names are ignored; if a name
            // repeats, the last occurrence wins.
            foreach (XmlNode xn in xnStazione.ChildNodes)
            {
               if (xn.Name == "Name")
                  cStazione.Name = xn.InnerText;
               if (xn.Name == "Commento")
                  cStazione.Commento = xn.InnerText;
               if (xn.Name == "X")
                  cStazione.X = AnUtil.ConvertToDouble(xn.InnerText);
               if (xn.Name == "Y")
                  cStazione.Y = AnUtil.ConvertToDouble(xn.InnerText);
               if (xn.Name == "Z")
                  cStazione.Z = AnUtil.ConvertToDouble(xn.InnerText);
               if (xn.Name == "Punti")
               {
                  // Every child node of Punti becomes a point, whatever its element name.
                  foreach (XmlNode xnPunto in xn.ChildNodes)
                  {
                     AnPoint cPoint = new AnPoint();
                     cStazione.Points.Add(cPoint);
                     foreach (XmlNode xnxnPunto in xnPunto.ChildNodes)
                     {
                        if (xnxnPunto.Name == "Name")
                           cPoint.Name = xnxnPunto.InnerText;
                        if (xnxnPunto.Name == "Commento")
                           cPoint.Commento = xnxnPunto.InnerText;
                        if (xnxnPunto.Name == "X")
                           cPoint.X = AnUtil.ConvertToDouble(xnxnPunto.InnerText);
                        if (xnxnPunto.Name == "Y")
                           cPoint.Y = AnUtil.ConvertToDouble(xnxnPunto.InnerText);
                        if (xnxnPunto.Name == "Z")
                           cPoint.Z = AnUtil.ConvertToDouble(xnxnPunto.InnerText);
                     }
                  }
               }
            }

         }
         //PUNTI GPS
         XmlNodeList xlStazioniGps = cXmlDocument.GetElementsByTagName("StazioneGps");
         // Each StazioneGps replaces the previous one, so with several in the file only the last
         // survives.
         foreach (XmlNode xnStazioneGps in xlStazioniGps)
         {
            m_cLibretto.StazioneGps = new AnStazioneGps();
            foreach (XmlNode xn in xnStazioneGps.ChildNodes)
            {
               if (xn.Name == "Name")
                  m_cLibretto.StazioneGps.Name = xn.InnerText;
               if (xn.Name == "Commento")
                  m_cLibretto.StazioneGps.Commento = xn.InnerText;
               if (xn.Name == "X")
                  m_cLibretto.StazioneGps.X = AnUtil.ConvertToDouble(xn.InnerText);
               if (xn.Name == "Y")
                  m_cLibretto.StazioneGps.Y = AnUtil.ConvertToDouble(xn.InnerText);
               if (xn.Name == "Z")
                  m_cLibretto.StazioneGps.Z = AnUtil.ConvertToDouble(xn.InnerText);
               // GpsX, GpsY and GpsZ hold the station's Cartesian GPS values;
               // m_tvLibretto_DoubleClick adds each GPS point's own values to them before
               // converting to WGS84.
               if (xn.Name == "GpsX")
                  m_cLibretto.StazioneGps.GpsX = AnUtil.ConvertToDouble(xn.InnerText);
               if (xn.Name == "GpsY")
                  m_cLibretto.StazioneGps.GpsY = AnUtil.ConvertToDouble(xn.InnerText);
               if (xn.Name == "GpsZ")
                  m_cLibretto.StazioneGps.GpsZ = AnUtil.ConvertToDouble(xn.InnerText);
               if (xn.Name == "PuntiGps")
               {
                  foreach (XmlNode xnPunto in xn.ChildNodes)
                  {
                     AnPointGps cPoint = new AnPointGps();
                     m_cLibretto.StazioneGps.Points.Add(cPoint);
                     foreach (XmlNode xnxnPunto in xnPunto.ChildNodes)
                     {
                        if (xnxnPunto.Name == "Name")
                           cPoint.Name = xnxnPunto.InnerText;
                        if (xnxnPunto.Name == "Commento")
                           cPoint.Commento = xnxnPunto.InnerText;
                        if (xnxnPunto.Name == "X")
                           cPoint.X = AnUtil.ConvertToDouble(xnxnPunto.InnerText);
                        if (xnxnPunto.Name == "Y")
                           cPoint.Y = AnUtil.ConvertToDouble(xnxnPunto.InnerText);
                        if (xnxnPunto.Name == "Z")
                           cPoint.Z = AnUtil.ConvertToDouble(xnxnPunto.InnerText);
                        if (xnxnPunto.Name == "GpsX")
                           cPoint.GpsX = AnUtil.ConvertToDouble(xnxnPunto.InnerText);
                        if (xnxnPunto.Name == "GpsY")
                           cPoint.GpsY = AnUtil.ConvertToDouble(xnxnPunto.InnerText);
                        if (xnxnPunto.Name == "GpsZ")
                           cPoint.GpsZ = AnUtil.ConvertToDouble(xnxnPunto.InnerText);
                     }
                  }
               }
            }

         }

         //PUNTI ALLINEAMENTI
         XmlNodeList xlAllineamenti = cXmlDocument.GetElementsByTagName("Allineamento");
         // Alignments are loaded into the book but are not added to the tree.
         foreach (XmlNode xnAllineamento in xlAllineamenti)
         {
            AnAllineamento cAllineamento = new AnAllineamento();
            m_cLibretto.Allineamento.Add(cAllineamento);
            foreach (XmlNode xn in xnAllineamento.ChildNodes)
            {
               if (xn.Name == "Name")
                  cAllineamento.Name = xn.InnerText;
               if (xn.Name == "Commento")
                  cAllineamento.Commento = xn.InnerText;
               if (xn.Name == "X")
                  cAllineamento.X = AnUtil.ConvertToDouble(xn.InnerText);
               if (xn.Name == "Y")
                  cAllineamento.Y = AnUtil.ConvertToDouble(xn.InnerText);
               if (xn.Name == "Z")
                  cAllineamento.Z = AnUtil.ConvertToDouble(xn.InnerText);
               if (xn.Name == "Punti")
               {
                  foreach (XmlNode xnPunto in xn.ChildNodes)
                  {
                     AnPoint cPoint = new AnPoint();
                     cAllineamento.Points.Add(cPoint);
                     foreach (XmlNode xnxnPunto in xnPunto.ChildNodes)
                     {
                        if (xnxnPunto.Name == "Name")
                           cPoint.Name = xnxnPunto.InnerText;
                        if (xnxnPunto.Name == "Commento")
                           cPoint.Commento = xnxnPunto.InnerText;
                        if (xnxnPunto.Name == "X")
                           cPoint.X = AnUtil.ConvertToDouble(xnxnPunto.InnerText);
                        if (xnxnPunto.Name == "Y")
                           cPoint.Y = AnUtil.ConvertToDouble(xnxnPunto.InnerText);
                        if (xnxnPunto.Name == "Z")
                           cPoint.Z = AnUtil.ConvertToDouble(xnxnPunto.InnerText);
                     }
                  }
               }
            }

         }
         
         //PUNTI POLIGONI
         XmlNodeList xlPoligoni = cXmlDocument.GetElementsByTagName("Poligono");
         foreach (XmlNode xnPoligono in xlPoligoni)
         {
            AnPoligono cPoligono = new AnPoligono();
            m_cLibretto.Poligono.Add(cPoligono);
            foreach (XmlNode xn in xnPoligono.ChildNodes)
            {
               // Unlike the other readers this one uses else-if chains, and Colore is parsed with
               // Convert.ToInt32, which throws on text that is not an integer.
               if (xn.Name == "Name")
                  cPoligono.Name = xn.InnerText;
               else if (xn.Name == "Colore")
                  cPoligono.Colore = Convert.ToInt32(xn.InnerText);
               else if (xn.Name == "Punti")
               {
                  foreach (XmlNode xnPunto in xn.ChildNodes)
                  {
                     AnVertex cPoint = new AnVertex();
                     cPoligono.Vertex.Add(cPoint);
                     foreach (XmlNode xnxnPunto in xnPunto.ChildNodes)
                     {
                        if (xnxnPunto.Name == "Name")
                           cPoint.Name = xnxnPunto.InnerText;
                        else if (xnxnPunto.Name == "Commento")
                           cPoint.Commento = xnxnPunto.InnerText;
                        else if (xnxnPunto.Name == "X")
                           cPoint.X = AnUtil.ConvertToDouble(xnxnPunto.InnerText);
                        else if (xnxnPunto.Name == "Y")
                           cPoint.Y = AnUtil.ConvertToDouble(xnxnPunto.InnerText);
                        else if (xnxnPunto.Name == "Z")
                           cPoint.Z = AnUtil.ConvertToDouble(xnxnPunto.InnerText);
                     }
                  }
               }
            }
         }

         //ALBERO DEL LIBRETTO
         TreeNode tnLibretto = m_tvLibretto.Nodes[0];
         // The tree's root node comes from the designer; the GPS station, if present, is added
         // first with its points, then each station with its points. Node keys are the names,
         // image 0 marks stations and image 2 marks points, and each Tag holds the matching object
         // for the selection handlers.
         if (m_cLibretto.IsGps())
         {
            TreeNode tnStazioneGps = tnLibretto.Nodes.Add(m_cLibretto.StazioneGps.Name, m_cLibretto.StazioneGps.Name, 0, 0);
            tnStazioneGps.Tag = m_cLibretto.StazioneGps;
            foreach (AnPointGps cPuntoGps in m_cLibretto.StazioneGps.Points)
            {
               TreeNode tnPuntoGps = tnStazioneGps.Nodes.Add(cPuntoGps.Name, cPuntoGps.Name, 2, 2);
               tnPuntoGps.Tag = cPuntoGps;
            }
         }
         foreach (AnStazione cStazione in m_cLibretto.Stazioni)
         {
            TreeNode tnStazione = tnLibretto.Nodes.Add(cStazione.Name, cStazione.Name, 0, 0);
            tnStazione.Tag = cStazione;
            foreach (AnPoint cPunto in cStazione.Points)
            {
               TreeNode tnPunto = tnStazione.Nodes.Add(cPunto.Name, cPunto.Name, 2, 2);
               tnPunto.Tag = cPunto;
            }
         }
         // Only the root is expanded, so stations start collapsed.
         m_tvLibretto.Nodes[0].Expand();
      }

      /// <summary>
      /// Inizializza la griglia dei punti di appoggio
      /// </summary>
      private void InitGriglia()
      {
         // The list view is rebuilt from scratch on every change, so its row order always follows
         // m_cSelectedPoints.
         m_lvPoints.Items.Clear();
         foreach (AnPoint cPoint in m_cSelectedPoints)
         {
            ListViewItem item = new ListViewItem(cPoint.Name);
            item.SubItems.Add(AnConvertAngle.DegToDms(cPoint.Latitude) + ", " + AnConvertAngle.DegToDms(cPoint.Longitude));
            // The Tag links each row back to its point object, which ModifyRow, DeleteRow and
            // m_mnuAssCoordinate_Click edit in place.
            item.Tag = cPoint;
            m_lvPoints.Items.Add(item);
         }
         m_lvPoints.Refresh();
      }

      private void m_btnOk_Click(object sender, EventArgs e)
      {
         // A GPS book needs no manually located points; any other book needs at least two. Also
         // reached from geReady with null arguments.
         if (!m_cLibretto.IsGps() && m_cSelectedPoints.Count < 2)
         {
            AnUtil.AnpMessageWarning("Attenzione inserire almeno due punti");
            return;
         }
         LoadPointsInGoogle();

      }

      private void LoadPointsInGoogle()
      {
         // The selected list is handed to the book just before conversion, so the KML reflects the
         // current grid contents.
         m_cLibretto.ListPointCeliGPS = m_cSelectedPoints;
         string csKml = "";
         // The conversion's return value is ignored here; if it leaves csKml empty,
         // invoke_loadStringKml returns without calling the page.
         m_cLibretto.ConvertLibrettoToKml(ref csKml);
         invoke_loadStringKml(csKml);
      }

      private void m_mnuLocal_Click(object sender, EventArgs e)
      {
         AnGeLocalitaDlg cLocDlg = new AnGeLocalitaDlg();
         // Cancel leaves the view unchanged; the chosen locality is sent only when the page is
         // ready.
         if (cLocDlg.ShowDialog(this) == DialogResult.Cancel)
            return;
         string localita = cLocDlg.Localita;
         if (geIsReady)
         {
            object[] args = { localita };
            webBrowserGe.Document.InvokeScript("toggleGeLocation", args);
         }
      }

      private void m_mnuModify_Click(object sender, EventArgs e)
      {
         ModifyRow();
      }

      private void m_lvPoints_DoubleClick(object sender, EventArgs e)
      {
         ModifyRow();
      }

      private void m_lvPoints_KeyUp(object sender, KeyEventArgs e)
      {
         if (e.KeyCode == Keys.Delete)
            DeleteRow();
      }

      private void eliminaToolStripMenuItem_Click(object sender, EventArgs e)
      {
         DeleteRow();
      }

      /// <summary>
      /// Aggiungi riga nella griglia
      /// </summary>
      /// <param name="cPoint"></param>
      private void AddRow(AnPoint cPoint)
      {
         // Entries are unique by Name: a point with an existing name replaces that entry at the
         // same position, otherwise it is appended. E.g. [A, B] with a new B gives [A, B'], while
         // adding C gives [A, B, C].
         for (int i = 0, iSize = m_cSelectedPoints.Count; i < iSize; i++)
         {
            AnPoint cPointList = m_cSelectedPoints[i];
            if (cPoint.Name == cPointList.Name)
            {
               m_cSelectedPoints[i] = cPoint;
               InitGriglia();
               return;
            }
         }
         m_cSelectedPoints.Add(cPoint);
         InitGriglia();
      }

      /// <summary>
      /// modifica i dati della riga selezionata
      /// </summary>
      private void ModifyRow()
      {
         // MultiSelect is off on the list view, so at most one row is selected and index 0 is that
         // row.
         if (m_lvPoints.SelectedItems.Count == 0)
            return;
         AnPoint cPoint = m_lvPoints.SelectedItems[0].Tag as AnPoint;
         if (cPoint == null)
            return;
         // The edit dialog starts from the point's decimal values and returns DMS text, which is
         // converted back to degrees on OK.
         AnLatLongEditDlg cDlg = new AnLatLongEditDlg(cPoint.Latitude, cPoint.Longitude);
         if (cDlg.ShowDialog(this) == DialogResult.OK)
         {
            cPoint.Latitude = AnConvertAngle.DmsToDeg(cDlg.Latitudine);
            cPoint.Longitude = AnConvertAngle.DmsToDeg(cDlg.Longitudine);
         }
         // A form shown with ShowDialog is not disposed on close, so it is released explicitly
         // here.
         cDlg.Dispose();
         // Runs on Cancel too; AddRow finds the same point by name and just rebuilds the grid.
         AddRow(cPoint);
      }

      /// <summary>
      /// elimina la riga selezionata
      /// </summary>
      private void DeleteRow()
      {
         if (m_lvPoints.SelectedItems.Count == 0)
            return;
         AnPoint cPoint = m_lvPoints.SelectedItems[0].Tag as AnPoint;
         // Removes the first list entry equal to the row's point; if nothing matches, the list is
         // left unchanged.
         m_cSelectedPoints.Remove(cPoint);
         InitGriglia();
      }

      /// <summary>
      /// cerca la località
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void m_btnGo_Click(object sender, EventArgs e)
      {
         FindLocation();
      }

      /// <summary>
      /// cerca la località quando di preme invio
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void m_txtLocation_KeyUp(object sender, KeyEventArgs e)
      {
         if (e.KeyCode == Keys.Return)
            FindLocation();
      }

      /// <summary>
      /// esecuzione della ricerca
      /// </summary>
      private void FindLocation()
      {

         string localita = m_txtLocation.Text;
         // Empty text is ignored; any other text goes to the page unchanged, which handles both
         // place names and coordinates as in the example label.
         if (string.IsNullOrEmpty(localita))
            return;

         if (geIsReady)
         {
            object[] args = { localita };
            webBrowserGe.Document.InvokeScript("toggleGeLocation", args);
         }
      }
      /// <summary>
      /// Mostra sul fondo il help rapido
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void panel1_MouseEnter(object sender, EventArgs e)
      {
         // Returns when the book has not been created yet, as the mouse may already be over the
         // panel while the dialog loads.
         if (m_cLibretto == null)
            return;
         // The help text depends on the book kind: non-GPS books also explain the two-point
         // registration step.
         if (!m_cLibretto.IsGps())
            m_txtDescription.Text = "Cliccare su 'Registra Punto' per assegnare le coordinate WGS84 ad un determinato punto.E' necessario inserire le coordinate per almeno due punti del libretto.\nIn seguito cliccare su 'Visualizza Libretto' per proiettare i punti in Google Earth.";
         else
            m_txtDescription.Text = "Cliccare su 'Visualizza Libretto' per proiettare i punti in Google Earth.";
      }

      /// <summary>
      /// mostra sul fondo il help rapido
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void panel2_MouseEnter(object sender, EventArgs e)
      {
         // Same null guard as panel1_MouseEnter, for the map side of the dialog.
         if (m_cLibretto == null)
            return;
         if (!m_cLibretto.IsGps())
            m_txtDescription.Text = "Inserire il nome della località che stai cercando, oppure la relativa latitudine e longitudine. \nIn seguito cliccare su un punto in Google Earth per catturare le relative coordinate WGS84.";
         else
            m_txtDescription.Text = "Inserire il nome della località che stai cercando, oppure la relativa latitudine e longitudine.";
      }

      /// <summary>
      /// elimina riga selezionata
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void m_linkDeletePoint_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
         DeleteRow();
      }

      /// <summary>
      /// Carica i punti dalla taf
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void m_btnSearchPF_Click(object sender, EventArgs e)
      {
         // Unlike StartSearchPF, this neither shows progress nor reloads the globe; the user
         // presses 'Visualizza Libretto' afterwards.
         SearchPF();
      }

      /// <summary>
      /// Registra le coordinate del punto partendo da latitudine e longitudine
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void m_btnInsertPoint_Click(object sender, EventArgs e)
      {
         InsertPoint();
      }

      /// <summary>
      /// Aggiunge il punto
      /// </summary>
      private void InsertPoint()
      {
         // The target comes from the tree selection stored in m_txtName.Tag, and the coordinates
         // from the two text boxes, whether they were filled by a globe click or typed.
         AnPoint cPoint = m_txtName.Tag as AnPoint;
         if (cPoint == null)
         {
            AnUtil.AnpMessageWarning("Attenzione selezionare un punto del libretto!");
            return;
         }
         // The checks run before the wait cursor is set, so these early returns need no cursor
         // reset.
         if (!AnConvertAngle.IsDeg(m_txtLatitude.Text))
         {
            AnUtil.AnpMessageWarning("Attenzione campo latitudine non corretto");
            m_txtLatitude.Focus();
            return;
         }
         if (!AnConvertAngle.IsDeg(m_txtLongitude.Text))
         {
            AnUtil.AnpMessageWarning("Attenzione campo longitudine non corretto");
            m_txtLongitude.Focus();
            return;
         }
         Cursor = Cursors.WaitCursor;
         // If a point of the same name is already listed, the user confirms the overwrite; No
         // restores the cursor and leaves everything unchanged, Yes stops the search and
         // continues.
         for (int iSize = m_cSelectedPoints.Count, i = 0; i < iSize; ++i)
         {
            AnPoint cPointList = m_cSelectedPoints[i];
            if (cPoint.Name == cPointList.Name)
            {
               DialogResult myResult = MessageBox.Show("Punto già inserito, eseguire la modifica delle coordinate?", "",
                                                      MessageBoxButtons.YesNo,
                                                      MessageBoxIcon.Warning,
                                                      MessageBoxDefaultButton.Button1);
               if (myResult == DialogResult.No)
               {
                  Cursor = Cursors.Arrow;
                  return;
               }
               break;
            }

         }
         // Writes the coordinates onto the book's own point object, then AddRow replaces or
         // appends its grid entry.
         cPoint.Latitude = AnConvertAngle.DmsToDeg(m_txtLatitude.Text);
         cPoint.Longitude = AnConvertAngle.DmsToDeg(m_txtLongitude.Text);
         AddRow(cPoint);
         Cursor = Cursors.Arrow;
      }

      /// <summary>
      /// ricerca le coordinate del punto attraverso il nome del punto
      /// </summary>
      private void SearchPF()
      {
         Cursor = Cursors.WaitCursor;
         AnFiducialiMng cPFMng = new AnFiducialiMng();
         // The connection is checked once up front; on failure no point is touched and the user is
         // told.
         if (!cPFMng.VerifyConnection())
         {
            Cursor = Cursors.Arrow;
            AnUtil.AnpMessageError("Attenzione connessione con il WebServer non riuscita. Nessuna connessione ad internet.");
            return;
         }
         double dLatitude;
         double dLongitude;
         foreach (AnStazione cStazione in m_cLibretto.Stazioni)
         {
            // One lookup per station and one per point, made in turn on the UI thread. Names not
            // found keep the coordinates they already had.
            bool result = cPFMng.GetLatLongByName(cStazione.Name, out dLatitude, out dLongitude);
            if (result)
            {
               // Found stations get coordinates but are not added to the grid; only points are
               // passed to AddRow.
               cStazione.Longitude = dLongitude;
               cStazione.Latitude = dLatitude;
            }
            foreach (AnPoint cPoint in cStazione.Points)
            {
               result = cPFMng.GetLatLongByName(cPoint.Name, out dLatitude, out dLongitude);
               if (result)
               {
                  cPoint.Longitude = dLongitude;
                  cPoint.Latitude = dLatitude;
                  AddRow(cPoint);
               }
            }
         }
         Cursor = Cursors.Arrow;
      }

      /// <summary>
      /// Selezione di un punto del libretto su treeview
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void m_tvLibretto_AfterSelect(object sender, TreeViewEventArgs e)
      {
         TreeNode node = m_tvLibretto.SelectedNode;
         if (node == null)
            return;
         // Nodes whose Tag is not an AnPoint, such as the root, leave the previously chosen point
         // in the name box.
         AnPoint cPoint = node.Tag as AnPoint;
         if (cPoint == null)
            return;
         m_txtName.Text = cPoint.Name;
         m_txtName.Tag = cPoint;
      }

      private void m_mnuAssCoordinate_Click(object sender, EventArgs e)
      {
         // Assigns the text-box coordinates to the row selected in the grid rather than to the
         // tree selection, after the same DMS checks as InsertPoint.
         if (m_lvPoints.SelectedItems.Count == 0)
            return;
         AnPoint cPoint = m_lvPoints.SelectedItems[0].Tag as AnPoint;
         if (cPoint == null)
            return;

         if (!AnConvertAngle.IsDeg(m_txtLatitude.Text))
         {
            AnUtil.AnpMessageWarning("Attenzione campo latitudine non corretto");
            m_txtLatitude.Focus();
            return;
         }
         if (!AnConvertAngle.IsDeg(m_txtLongitude.Text))
         {
            AnUtil.AnpMessageWarning("Attenzione campo longitudine non corretto");
            m_txtLongitude.Focus();
            return;
         }
         cPoint.Latitude = AnConvertAngle.DmsToDeg(m_txtLatitude.Text);
         cPoint.Longitude = AnConvertAngle.DmsToDeg(m_txtLongitude.Text);
         AddRow(cPoint);
      }

      private void m_tvLibretto_DoubleClick(object sender, EventArgs e)
      {
         TreeNode node = m_tvLibretto.SelectedNode;
         if (node == null)
            return;
         // Only GPS nodes react to a double-click; other nodes and GPS entries with zero GpsX and
         // GpsY are ignored.
         AnPointGps cPoint = node.Tag as AnPointGps;
         if (cPoint == null)
            return;
         if (cPoint.GpsY == 0 && cPoint.GpsX == 0)
            return;
         // The GPS station's own node holds absolute values, not offsets: it is placed alone.
         if (cPoint == m_cLibretto.StazioneGps)
            cPoint = new AnPointGps();

         double dLatitude = 0;
         double dLongitude = 0;
         // Adds the station's base values to the point's values, converts the Cartesian sum to
         // WGS84 (longitude comes back before latitude in the ref order), and the results are then
         // turned from radians into degrees.
         AnGpsUtil.ConvertCartesianeToWGS84(m_cLibretto.StazioneGps.GpsX + cPoint.GpsX, m_cLibretto.StazioneGps.GpsY + cPoint.GpsY, m_cLibretto.StazioneGps.GpsZ + cPoint.GpsZ, ref dLongitude, ref dLatitude);
         dLatitude = AnGpsUtil.Rad2Deg(dLatitude);
         dLongitude = AnGpsUtil.Rad2Deg(dLongitude);
         // Centres the view on this single point; the last value is "30", whereas the whole-book
         // view in invoke_loadStringKml sends "1500".
         object[] args = { dLatitude, dLongitude, "0", "0", "30" };
         invoke_javascript("toggleView", args);
      }

      /// <summary>
      /// salva KML in un file
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void salvaKmlToolStripMenuItem_Click(object sender, EventArgs e)
      {
         // The dialog is filtered to .kml files; Cancel ends the call before any conversion.
         if (saveFileDialog1.ShowDialog() == DialogResult.Cancel)
            return;
         string pathFile = saveFileDialog1.FileName;

         string csKml = "";
         // The KML is produced from the book's current state, including the point list last handed
         // over by LoadPointsInGoogle.
         if (!m_cLibretto.ConvertLibrettoToKml(ref csKml))
         {
            MessageBox.Show("Attenzione errore esportazione libretto!");
            return;
         }
         // Creates the file or overwrites an existing one; the finally block closes the writer
         // even if Write or Flush throws.
         StreamWriter oWriter = new StreamWriter(pathFile);
         try
         {
            oWriter.Write(csKml);
            oWriter.Flush();
         }
         finally
         {
            oWriter.Close();
         }
      }

      private void esciToolStripMenuItem_Click(object sender, EventArgs e)
      {
         // Closes the dialog through the normal form close path, the same as the window's close
         // button.
         Close();
      }
      #endregion
   }
}
