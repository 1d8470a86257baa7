<?xml version="1.0" encoding="utf-8"?>
<!-- Turns an extension.xdkmanifest into the extension.vsixmanifest of the package; the package
     content is the asf-manifest.xml that the ASF service discovers. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
                xmlns="http://schemas.microsoft.com/developer/vsx-schema/2010">
  <xsl:output method="xml" indent="yes" encoding="utf-8" />
  <xsl:template match="/">
    <xsl:variable name="m" select="//Identifier" />
    <Vsix Version="1.0.0">
      <Identifier Id="{$m/@Id}">
        <Name><xsl:value-of select="$m/Name" /></Name>
        <Author><xsl:value-of select="$m/Author" /></Author>
        <Version><xsl:value-of select="$m/Version" /></Version>
        <Description><xsl:value-of select="$m/Description" /></Description>
        <Locale><xsl:value-of select="$m/Locale" /></Locale>
        <MoreInfoUrl><xsl:value-of select="$m/MoreInfoUrl" /></MoreInfoUrl>
        <License><xsl:value-of select="$m/License" /></License>
        <GettingStartedGuide><xsl:value-of select="$m/GettingStartedGuide" /></GettingStartedGuide>
        <Icon><xsl:value-of select="$m/Icon" /></Icon>
        <PreviewImage><xsl:value-of select="$m/PreviewImage" /></PreviewImage>
        <InstalledByMsi><xsl:value-of select="$m/InstalledByMsi" /></InstalledByMsi>
        <AllUsers><xsl:value-of select="$m/AllUsers" /></AllUsers>
        <SupportedProducts>
          <IsolatedShell Version="{$m/SupportedProducts/IsolatedShell/@Version}">
            <xsl:value-of select="$m/SupportedProducts/IsolatedShell" />
          </IsolatedShell>
        </SupportedProducts>
        <SupportedFrameworkRuntimeEdition MinVersion="{$m/SupportedFrameworkRuntimeEdition/@MinVersion}"
                                          MaxVersion="{$m/SupportedFrameworkRuntimeEdition/@MaxVersion}" />
      </Identifier>
      <References />
      <Content>
        <CustomExtension Type="asf-manifest">asf-manifest.xml</CustomExtension>
      </Content>
    </Vsix>
  </xsl:template>
</xsl:stylesheet>
