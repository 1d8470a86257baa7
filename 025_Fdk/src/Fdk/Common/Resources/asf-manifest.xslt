<?xml version="1.0" encoding="utf-8"?>
<!-- Turns an extension.xdkmanifest into the asf-manifest.xml that the ASF service reads from an
     installed extension: its content is the packaged vsixcontents.zip, one version. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8" />
  <xsl:template match="/">
    <xsl:variable name="id" select="//Identifier/@Id" />
    <xsl:variable name="version" select="//Identifier/Version" />
    <AsfManifest>
      <Identifier Id="{$id}">
        <Name><xsl:value-of select="//Identifier/Name" /></Name>
        <ShortName><xsl:value-of select="//Identifier/ShortName" /></ShortName>
        <Org><xsl:value-of select="//Identifier/Org" /></Org>
        <Author><xsl:value-of select="//Identifier/Author" /></Author>
        <Description><xsl:value-of select="//Identifier/Description" /></Description>
        <FollowFolderStructure>true</FollowFolderStructure>
      </Identifier>
      <AsfContent Type="zip" Path="vsixcontents.zip">
        <Content>
          <Version><xsl:value-of select="$version" /></Version>
          <Description><xsl:value-of select="//Identifier/Description" /></Description>
          <HelpURL><xsl:value-of select="//Identifier/MoreInfoUrl" /></HelpURL>
          <Locator></Locator>
          <DbXMLPath><xsl:value-of select="concat('db/', $id, '/', $version, '/db.xml')" /></DbXMLPath>
        </Content>
      </AsfContent>
    </AsfManifest>
  </xsl:template>
</xsl:stylesheet>
